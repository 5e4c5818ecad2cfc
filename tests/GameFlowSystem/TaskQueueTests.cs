/*
 * Queues three tasks and steps the domain to check that only the head task starts and that a
 * queue-level pause reaches the running task at once and holds the next start. It also checks that
 * flushing fails the waiting entries without touching the running one.
 */
using Xunit;

namespace GameFlowSystem.Tests
{
    public class TaskQueueTests
    {
        private const float Frame = 0.02f;

        [Fact]
        public void RunsOneTaskAtATimeHoldsWhilePausedAndFailsFlushedEntries()
        {
            var domain = new Domain();
            var queue = new TaskQueue(domain);
            var first = new StepTask(domain);
            var second = new StepTask(domain);
            TaskHandle firstHandle = queue.Push(first);
            TaskHandle secondHandle = queue.Push(second);
            TaskHandle thirdHandle = queue.Push(new StepTask(domain));

            domain.Run(Frame);
            Assert.Equal(1, first.Starts);
            Assert.Equal(0, second.Starts);

            queue.IncrementPauseCounter();
            // The pause reaches the running task at once, without a Run.
            Assert.True(first.IsPaused);
            first.Handle.TerminateTask(true);
            domain.Run(Frame);
            Assert.True(firstHandle.IsDone);
            // The finished head leaves the queue, but the paused queue starts nothing.
            Assert.Equal(0, second.Starts);

            queue.DecrementPauseCounter();
            domain.Run(Frame);
            Assert.False(first.IsPaused);
            Assert.Equal(1, second.Starts);

            queue.FlushPendingTasks();
            // Only the waiting third entry fails; second is already running and finishes normally.
            Assert.Equal(TaskHandle.Status.eFailed, thirdHandle.TaskStatus);
            second.Handle.TerminateTask(true);
            domain.Run(Frame);
            Assert.True(secondHandle.IsDone);
            Assert.False(queue.AreTasksPending());
        }
    }
}
