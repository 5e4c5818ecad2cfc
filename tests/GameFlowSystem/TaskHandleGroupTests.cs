/*
 * Builds groups of master handles, ends members by hand and checks the group's status after each
 * domain.Run. TerminateCreation closes a group to new members.
 */
using System;
using Xunit;

namespace GameFlowSystem.Tests
{
    public class TaskHandleGroupTests
    {
        private const float Frame = 0.02f;

        [Fact]
        public void IsDoneWhenEveryMemberIsDoneAndFailsOnTheFirstFailure()
        {
            var domain = new Domain();
            var group = new TaskHandleGroup(domain);
            var first = new MasterTaskHandle(domain);
            var second = new MasterTaskHandle(domain);
            group.Add(first);
            group.Add(second);
            // An already-done handle counts as a finished member.
            group.Add(domain.DoneTaskHandle);
            group.TerminateCreation();
            Assert.Throws<InvalidOperationException>(() => group.Add(new MasterTaskHandle(domain)));

            first.TerminateTask(true);
            domain.Run(Frame);
            // One of the two pending members is done, so the group stays active.
            Assert.Equal(TaskHandle.Status.eActive, group.TaskStatus);
            second.TerminateTask(true);
            domain.Run(Frame);
            Assert.True(group.IsDone);

            var failing = new TaskHandleGroup(domain);
            var failed = new MasterTaskHandle(domain);
            failing.Add(failed);
            failing.Add(new MasterTaskHandle(domain));
            failing.TerminateCreation();
            // One failure fails the group while the other member is still pending.
            failed.TerminateTask(false);
            domain.Run(Frame);
            Assert.Equal(TaskHandle.Status.eFailed, failing.TaskStatus);
        }

        [Fact]
        public void TwoFailingMembersOrOneFailingBeforeCreationEndsFailTheGroupOnce()
        {
            var domain = new Domain();
            var group = new TaskHandleGroup(domain);
            var first = new MasterTaskHandle(domain);
            var second = new MasterTaskHandle(domain);
            group.Add(first);
            group.Add(second);
            group.TerminateCreation();

            first.TerminateTask(false);
            // Both members fail in the same frame, and the group simply ends failed.
            second.TerminateTask(false);
            domain.Run(Frame);
            Assert.Equal(TaskHandle.Status.eFailed, group.TaskStatus);

            var early = new TaskHandleGroup(domain);
            var member = new MasterTaskHandle(domain);
            early.Add(member);
            member.TerminateTask(false);
            domain.Run(Frame);
            // The failure came before creation ended; the group shows it right after
            // TerminateCreation, with no further Run.
            early.TerminateCreation();
            Assert.Equal(TaskHandle.Status.eFailed, early.TaskStatus);
        }
    }
}
