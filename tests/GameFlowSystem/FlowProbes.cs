/*
 * Test doubles for the flow system: a task, a priority node and a runnable that count how often
 * each hook is called. Tests check these counts and decide when work ends through the handles the
 * doubles expose.
 */
using System;

namespace GameFlowSystem.Tests
{
    /// <summary>A task that counts its hooks and ends when the test terminates Handle.</summary>
    internal class StepTask : Task
    {
        public MasterTaskHandle Handle;
        public int Starts, Runs, Pauses, Resumes;

        public StepTask(Domain domain) : base(domain) { }

        /// <summary>
        /// A new handle is made on every start, so after a restart Handle refers to the current
        /// run's handle.
        /// </summary>
        protected override TaskHandle OnStart()
        {
            ++Starts;
            Handle = new MasterTaskHandle(Domain);
            return Handle;
        }

        protected override void Run() { ++Runs; }
        protected override void OnPause() { ++Pauses; }
        protected override void OnResume() { ++Resumes; }
    }

    /// <summary>A priority node that counts its hooks; OnPause returns PauseHandle when one is set.</summary>
    internal class NodeProbe : PriorityNode
    {
        public MasterTaskHandle PauseHandle;
        public int Pauses, Resumes;

        public NodeProbe(Domain domain) : base(domain) { }

        protected override TaskHandle OnPause()
        {
            ++Pauses;
            return PauseHandle ?? Domain.DoneTaskHandle;
        }

        protected override TaskHandle OnResume()
        {
            ++Resumes;
            return Domain.DoneTaskHandle;
        }
    }

    internal class RunnableProbe : Runnable
    {
        public int Runs;
        public Action OnRun;

        /// <summary>
        /// The count rises before OnRun, so a callback that starts, stops or re-enters the domain
        /// still sees this run counted.
        /// </summary>
        public override void Run()
        {
            ++Runs;
            if (OnRun != null)
            {
                OnRun();
            }
        }
    }
}
