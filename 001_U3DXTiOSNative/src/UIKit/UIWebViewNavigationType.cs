/*
 * Web view navigation kinds as explicit uint codes, from LinkClicked at 0 to Other at 5.
 */
namespace U3DXT.iOS.Native.UIKit
{
    public enum UIWebViewNavigationType : uint
    {
        FormResubmitted = 0x00000004,
        Other = 0x00000005,
        FormSubmitted = 0x00000001,
        LinkClicked = 0x00000000,
        BackForward = 0x00000002,
        Reload = 0x00000003
    }
}
