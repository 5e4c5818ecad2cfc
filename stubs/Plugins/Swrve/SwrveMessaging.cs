// Stand-in for the Swrve Unity SDK's in-app messaging hooks; no message is ever shown here.
namespace Swrve.Messaging
{
    public interface ISwrveMessageListener
    {
    }

    public interface ISwrveCustomButtonListener
    {
    }

    public interface ISwrveMessageAnimator
    {
    }

    public static class SwrveMessageRenderer
    {
        public static ISwrveMessageAnimator Animator;
    }
}
