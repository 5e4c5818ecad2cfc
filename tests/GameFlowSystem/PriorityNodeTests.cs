/*
 * Drives a three-level chain of probe nodes through activate and deactivate requests, each handled
 * on the next domain.Run. It checks that pausing and resuming reach only the nodes below the
 * requester, and only on the first and last request that covers them.
 */
using System;
using Xunit;

namespace GameFlowSystem.Tests
{
    public class PriorityNodeTests
    {
        private const float Frame = 0.02f;

        [Fact]
        public void ActivationPausesTheSubtreeOnEachEdgeAndWaitsForTheirHandles()
        {
            var domain = new Domain();
            var root = new NodeProbe(domain);
            var child = new NodeProbe(domain);
            var leaf = new NodeProbe(domain);
            root.AddChild(child);
            child.AddChild(leaf);
            child.PauseHandle = new MasterTaskHandle(domain);

            TaskHandle activated = root.PushActivateRequest();
            domain.Run(Frame);
            // The requesting root is not paused, but child and leaf are; the request stays active
            // while child's pause handle is pending.
            Assert.Equal(new[] { 0, 1, 1 }, new[] { root.Pauses, child.Pauses, leaf.Pauses });
            Assert.Equal(TaskHandle.Status.eActive, activated.TaskStatus);
            child.PauseHandle.TerminateTask(true);
            domain.Run(Frame);
            Assert.True(activated.IsDone);

            child.PushActivateRequest();
            domain.Run(Frame);
            // Root has already paused leaf, so leaf gets no second OnPause.
            Assert.Equal(1, leaf.Pauses);
            child.PushDeactivateRequest();
            domain.Run(Frame);
            // Root's activation still holds leaf paused.
            Assert.Equal(0, leaf.Resumes);
            TaskHandle deactivated = root.PushDeactivateRequest();
            domain.Run(Frame);
            Assert.Equal(new[] { 1, 1 }, new[] { child.Resumes, leaf.Resumes });
            Assert.True(deactivated.IsDone);
            Assert.False(leaf.IsPaused);

            root.PushActivateRequest();
            root.PushActivateRequest();
            // A second activation without a deactivation in between throws when the domain handles
            // it, not when it is pushed.
            Assert.Throws<InvalidOperationException>(() => domain.Run(Frame));
        }
    }
}
