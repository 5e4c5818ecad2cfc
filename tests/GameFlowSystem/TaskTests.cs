/*
 * Steps a single probe task through execute, start, run, pause and end. It checks that the domain
 * pump calls its hooks and that the pause counter calls OnPause and OnResume only on its edges.
 */
using System;
using Xunit;

namespace GameFlowSystem.Tests
{
    public class TaskTests
    {
        private const float Frame = 0.02f;

        [Fact]
        public void RunsFromTheNextPumpUntilItsHandleEnds()
        {
            var domain = new Domain();
            var task = new StepTask(domain);

            TaskHandle handle = task.Execute();
            // Execute only schedules the task: the handle is already active, but OnStart waits for
            // the next Run.
            Assert.Equal(TaskHandle.Status.eActive, handle.TaskStatus);
            Assert.Equal(0, task.Starts);
            Assert.Throws<InvalidOperationException>(() => task.Execute());

            domain.Run(Frame);
            domain.Run(Frame);
            Assert.Equal(1, task.Starts);
            // The start frame also runs the task, so two pumps give one start and two runs.
            Assert.Equal(2, task.Runs);

            task.Handle.TerminateTask(false);
            domain.Run(Frame);
            Assert.Equal(TaskHandle.Status.eFailed, handle.TaskStatus);
            // Once its handle fails, the task is no longer run and can be executed again.
            Assert.Equal(2, task.Runs);
            Assert.False(task.IsExecuting);

            handle = task.Execute();
            domain.Run(Frame);
            task.Handle.TerminateTask(true);
            domain.Run(Frame);
            Assert.True(handle.IsDone);
        }

        [Fact]
        public void PausesOnTheEdgesAndHoldsAStartThatFallsDueWhilePaused()
        {
            var domain = new Domain();
            var task = new StepTask(domain);

            task.Execute();
            task.IncrementPauseCounter();
            domain.Run(Frame);
            // A start that falls due while the task is paused waits until the counter is back at
            // zero and the next Run comes.
            Assert.Equal(0, task.Starts);
            task.DecrementPauseCounter();
            domain.Run(Frame);
            Assert.Equal(1, task.Starts);

            task.IncrementPauseCounter();
            task.IncrementPauseCounter();
            // The counter goes 0→1→2, and only the first increment calls OnPause. The pause and
            // resume made before the start called neither hook, which is why Pauses is 1 here.
            Assert.Equal(1, task.Pauses);
            task.DecrementPauseCounter();
            Assert.Equal(0, task.Resumes);
            task.DecrementPauseCounter();
            // Only the decrement back to zero calls OnResume.
            Assert.Equal(1, task.Resumes);
        }

        [Fact]
        public void APausedTaskIsNotRun()
        {
            var domain = new Domain();
            var task = new StepTask(domain);
            task.Execute();
            domain.Run(Frame);
            Assert.Equal(1, task.Runs);

            task.IncrementPauseCounter();
            domain.Run(Frame);
            domain.Run(Frame);
            Assert.Equal(1, task.Runs);

            task.DecrementPauseCounter();
            domain.Run(Frame);
            Assert.Equal(2, task.Runs);
        }
    }
}
