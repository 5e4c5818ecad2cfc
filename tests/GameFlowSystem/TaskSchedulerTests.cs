/*
 * Builds a dependency graph of probe tasks in a scheduler, executes it and ends tasks by hand. It
 * checks that a task starts only after all its prerequisites are done and that the scheduler's
 * handle ends with the graph.
 */
using System;
using Xunit;

namespace GameFlowSystem.Tests
{
    public class TaskSchedulerTests
    {
        private const float Frame = 0.02f;

        [Fact]
        public void StartsATaskWhenItsDependenciesAreDoneAndRejectsBadGraphs()
        {
            var domain = new Domain();
            var scheduler = new TaskScheduler(domain);
            var a = new StepTask(domain);
            var b = new StepTask(domain);
            var c = new StepTask(domain);
            scheduler.Add(a);
            scheduler.Add(b);
            scheduler.Add(c);
            // The first argument must finish before the second starts, so c waits for both a and
            // b.
            scheduler.CreateDependency(a, c);
            scheduler.CreateDependency(b, c);
            // Adding a task twice, a self-dependency and an edge that would close the cycle a→c→a
            // are each rejected at once.
            Assert.Throws<ArgumentException>(() => scheduler.Add(a));
            Assert.Throws<ArgumentException>(() => scheduler.CreateDependency(a, a));
            Assert.Throws<ArgumentException>(() => scheduler.CreateDependency(c, a));

            TaskHandle handle = scheduler.Execute();
            domain.Run(Frame);
            Assert.Equal(new[] { 1, 1, 0 }, new[] { a.Starts, b.Starts, c.Starts });
            // After Execute the graph is fixed: adding tasks or edges throws an invalid operation.
            Assert.Throws<InvalidOperationException>(() => scheduler.Add(new StepTask(domain)));
            Assert.Throws<InvalidOperationException>(() => scheduler.CreateDependency(b, a));

            a.Handle.TerminateTask(true);
            domain.Run(Frame);
            // One of c's two prerequisites being done is not enough to start c.
            Assert.Equal(0, c.Starts);
            b.Handle.TerminateTask(true);
            domain.Run(Frame);
            Assert.Equal(1, c.Starts);
            c.Handle.TerminateTask(true);
            domain.Run(Frame);
            Assert.True(handle.IsDone);
        }

        [Fact]
        public void FailsOnTheFirstFailureAndRunsAgainAfterIt()
        {
            var domain = new Domain();
            var scheduler = new TaskScheduler(domain);
            var tasks = new[] { new StepTask(domain), new StepTask(domain), new StepTask(domain) };
            foreach (StepTask task in tasks)
            {
                scheduler.Add(task);
            }

            TaskHandle handle = scheduler.Execute();
            domain.Run(Frame);
            tasks[0].Handle.TerminateTask(false);
            domain.Run(Frame);
            // The first failure fails the handle on the next Run, while the other two tasks are
            // still running.
            Assert.Equal(TaskHandle.Status.eFailed, handle.TaskStatus);
            tasks[1].Handle.TerminateTask(false);
            tasks[2].Handle.TerminateTask(true);
            // When the remaining tasks end, one failing and one succeeding, nothing further
            // changes.
            domain.Run(Frame);

            // A failed run can be executed again; each task starts a second time.
            handle = scheduler.Execute();
            domain.Run(Frame);
            foreach (StepTask task in tasks)
            {
                Assert.Equal(2, task.Starts);
                task.Handle.TerminateTask(true);
            }
            domain.Run(Frame);
            Assert.True(handle.IsDone);
        }
    }
}
