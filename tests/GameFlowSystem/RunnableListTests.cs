/*
 * Checks when runnables added or stopped during a frame take effect, and that calling domain.Run
 * from inside a run throws without leaving the list stuck.
 */
using System;
using Xunit;

namespace GameFlowSystem.Tests
{
    public class RunnableListTests
    {
        [Fact]
        public void AddsRunFromTheNextFrameStopsInsideRunAreAllowedAndNestingThrowsOnlyOnce()
        {
            var domain = new Domain();
            var first = new RunnableProbe { RunnableList = domain.RunnableList };
            var added = new RunnableProbe { RunnableList = domain.RunnableList };
            first.OnRun = () => { added.Start(); first.Stop(); };
            first.Start();

            domain.Run(0.02f);
            // added was started during this frame's run, so it waits until the next frame; first
            // may stop itself inside its own run.
            Assert.Equal(new[] { 1, 0 }, new[] { first.Runs, added.Runs });
            domain.Run(0.02f);
            Assert.Equal(new[] { 1, 1 }, new[] { first.Runs, added.Runs });

            added.OnRun = () => domain.Run(0.02f);
            // added runs for the second time and calls Run re-entrantly, which throws.
            Assert.Throws<InvalidOperationException>(() => domain.Run(0.02f));
            // The frame that threw has ended: the next one runs the list again.
            added.OnRun = null;
            domain.Run(0.02f);
            // Three runs: frames two and three, and this one.
            Assert.Equal(3, added.Runs);
        }
    }
}
