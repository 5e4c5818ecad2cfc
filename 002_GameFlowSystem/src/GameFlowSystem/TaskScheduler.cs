using System;
using System.Collections.Generic;

namespace GameFlowSystem {
    /// <summary>
    /// Runs a set of tasks as a dependency graph. A task starts once every task it depends on is
    /// done. The overall handle is done when all tasks are done, and fails on the first failure.
    /// </summary>
    public class TaskScheduler {
        /**
         * Constructor
         **/
        public TaskScheduler (Domain aDomain) {
            mExecutionTask = new ExecutionTask (this, aDomain);
            mStartedTaskCount = 0;
            mCompletedTaskCount = 0;
            mEventHandler = new EventHandler (this);
        }

        /**
         * Adds a task to the scheduler. The scheduler becomes the owner of the task
         * and will therefore execute it when he is executed if it has no dependency
         * or once its dependency are executed.
         *
         * @param aTask The task to add.
         **/
        public void Add (Task aTask) {
            // The graph is frozen while a run is in progress, because the started and completed
            // counts are compared against its size.
            if (IsExecutionInProgress ()) {
                throw new InvalidOperationException ("Cannot add a task while tasks are being "
                                                     + "executed.");
            }
            TaskInfo taskInfo = GetTaskInfo (aTask);



            if (taskInfo != null) {
                // Tasks are matched by reference, so each instance can appear only once.
                throw new ArgumentException ("Task was already added.", "aTask");
            }

            mTaskInfoList.Add (new TaskInfo (aTask));
        }

        /**
         * Creates a dependency between two tasks. Both tasks must have been added
         * to the scheduler.
         *
         * @param aFirst The dependency task.
         * @param aSecond The dependant task.
         **/
        public void CreateDependency (Task aFirst, Task aSecond) {
            if (IsExecutionInProgress ()) {
                throw new InvalidOperationException ("Cannot add a dependency while tasks are "
                                                     + "being executed.");
            }
            TaskInfo firstTaskInfo = GetTaskInfo (aFirst);
            TaskInfo secondTaskInfo = GetTaskInfo (aSecond);

            bool tasksAreAdded = (firstTaskInfo != null && secondTaskInfo != null);
            if (!tasksAreAdded) {
                throw new InvalidOperationException ("One or both tasks were not added to "
                                                     + "this scheduler.");
            }

            // The second task waits for the first. This throws if the edge would close a cycle.
            secondTaskInfo.AddDependency (firstTaskInfo);
        }

        /**
         * This method starts the execution of all the pending tasks which have not 
         * dependency. The other task will be started once there no depedency gets satisfied.
         **/        
        public TaskHandle Execute () {
            // The scheduler runs as a Task of its own, so it can be paused and queued like any
            // other task.
            return mExecutionTask.Execute ();
        }

        /**
         * This method increments the pause counter of the TaskScheduler. Incrementing
         * the pause counter causes the pause of the scheduler, but also the pause of every
         * tasks depnding on the state of the scheduler. Here is a description of the
         * pause counter:
         * - Value 0: indicates no pause in the system.
         * - Value 1: indicates that at least one pause condition is activated. Pause
         *  will occur.
         * - Value > 1: indicates that at least two pause conditions are currently 
         *  activated.
         * Calling IncrementPauseCounter () is equivalent to entering a pause condition.
         *
         * Tasks are automatically paused and resumed by the game flow system using this
         * methods when a pause request occurs.
         *
         * @note The TaskQueue uses this method to pause a job. You should avoid using
         * this method unless you really know it it for.
         *
         **/ 
        public void IncrementPauseCounter () {
            // Forwarded to the inner task. Its OnPause hook then pauses every member task.
            mExecutionTask.IncrementPauseCounter ();
        }

        /**
         * This method decrements the pause counter of the TaskScheduler. (see 
         * IncrementPauseCounter () for more info). When the pause counter goes from
         * 1 to 0, the task scheduler is resumed.
         * DecrementPauseCounter () is equivalent to removing a pause condition.
         *
         * Tasks are automatically paused and resumed by the game flow system using this
         * methods when a pause request occurs.
         *
         * @note The TaskQueue uses this method to resume a job. You should avoid using
         * this method unless you really know it it for.
         **/ 
        public void DecrementPauseCounter () {
            mExecutionTask.DecrementPauseCounter ();
        }

        //===========================================================================
        // PRIVATE CLASSES
        //===========================================================================
        private class ExecutionTask : Task {
           
            public ExecutionTask (TaskScheduler aOwner, Domain aDomain) :
                base (aDomain) {
                mOwner = aOwner;
            }

            public override string Name { get { return "TaskScheduler"; } }
            //=============================================================================

            protected override TaskHandle OnStart() {
                return mOwner.OnStart ();
            }

            protected override void OnPause () {
                mOwner.OnPause ();
            }

            protected override void OnResume () {
                mOwner.OnResume ();
            }

            //==============
            // PRIVATE DATA
            private TaskScheduler mOwner;
        }

        private class TaskInfo {
           
            /// <summary>
            /// Clearing the handle lets the task be started again on the next Execute.
            /// </summary>
            public void ResetTask () {
                mTaskHandle = null;
            }
        
            public bool IsTaskStarted () {
                return mTaskHandle != null;
            }

            /// <summary>
            /// A dependency counts as satisfied only when its handle exists and is done. A
            /// dependency that has not started blocks the task.
            /// </summary>
            public bool AreDependenciesSatisfied () {
                bool areDependenciesSatisfied = true;

                for (int dependencyIndex = 0;
                     dependencyIndex < mDependencies.Count && areDependenciesSatisfied;
                     ++dependencyIndex) {
                    TaskHandle dependencyTaskHandle = mDependencies[dependencyIndex].GetTaskHandle ();
                    areDependenciesSatisfied 
                        = dependencyTaskHandle != null && dependencyTaskHandle.IsDone;
                }

                return areDependenciesSatisfied;
            }
        
            public TaskHandle StartTask () {
                mTaskHandle = mTask.Execute ();
                return mTaskHandle;
            }

            public void AddDependency (TaskInfo aDependency) {
                if (object.ReferenceEquals (this, aDependency)) {
                    throw new ArgumentException ("Cannot add a dependency to ourselves.");
                }

                // Rejects a cycle by checking whether the new dependency already reaches this
                // task. For example, with B depending on A, adding A depending on B is refused.
                if (aDependency.HasDependency (this)) {
                    throw new ArgumentException ("Cannot add dependency, this would "
                                                 + "introduce a cycle in the dependency graph.",
                                                 "aDependency");
                }

                mDependencies.Add (aDependency);
            }

            public Task GetTask () { return mTask; }
            public TaskHandle GetTaskHandle () { return mTaskHandle; }

            /// <summary>
            /// Depth-first search without a visited set. Shared sub-dependencies may be visited
            /// more than once.
            /// </summary>
            private bool HasDependency (TaskInfo aDependency) {
                bool hasDependency = Object.ReferenceEquals (this, aDependency);

                if (!hasDependency) {
                    for (int dependencyIndex = 0;
                         dependencyIndex < mDependencies.Count && !hasDependency;
                         ++dependencyIndex) {
                        hasDependency = mDependencies[dependencyIndex].HasDependency (
                            aDependency);
                    }
                }

                return hasDependency;
            }

            public TaskInfo (Task aTask) {
                mTask = aTask;
            }

            //==============
            // PRIVATE DATA
            private Task mTask;
            private List<TaskInfo> mDependencies = new List<TaskInfo>();
            private TaskHandle mTaskHandle;
        }

        private class EventHandler : TaskHandle.IEventHandler {
            public EventHandler (TaskScheduler aOwner) {
                mOwner = aOwner;
            }
            
            public void OnTaskStatusChanged(TaskHandle aTaskHandle) {
                mOwner.OnTaskStatusChanged (aTaskHandle);
            }

             //==============
            // PRIVATE DATA
            private TaskScheduler mOwner;
            
        }

        //===========================================================================
        // PRIVATE METHODS
        //===========================================================================
        private TaskInfo GetTaskInfo (Task aTask) {
            TaskInfo taskInfo = null;

            for (int taskInfoIndex = 0;
                 taskInfoIndex < mTaskInfoList.Count && taskInfo == null;
                 ++taskInfoIndex) {
                if (Object.ReferenceEquals (mTaskInfoList[taskInfoIndex].GetTask (), aTask)) {
                    taskInfo = mTaskInfoList[taskInfoIndex];
                }
            }

            return taskInfo;
        }
                     
        private List<TaskInfo> mTaskInfoList = new List<TaskInfo>();

        private TaskHandle OnStart () {
            if (IsExecutionInProgress ()) {
                throw new InvalidOperationException ("Tasks are already being executed.");
            }
            
            // A fresh handle on every run. An empty scheduler finishes immediately as done.
            mClientTaskHandle = new MasterTaskHandle (mExecutionTask.Domain);

            if (mTaskInfoList.Count == 0) {
                mClientTaskHandle.TerminateTask (true);                
            }
            else {
                // The counters are reset before StartTasks, which compares them against the list
                // size.
                mStartedTaskCount = 0;
                mCompletedTaskCount = 0;
                StartTasks ();
            }

            return mClientTaskHandle;
        }

        private void OnPause () {
            // Pauses every member, including tasks that have not started and tasks that are done.
            // Their counters stay balanced because OnResume decrements all of them.
            foreach (TaskInfo taskInfo in mTaskInfoList) {
                taskInfo.GetTask ().IncrementPauseCounter ();
            }
        }

        private void OnResume () {
            foreach (TaskInfo taskInfo in mTaskInfoList) {
                taskInfo.GetTask ().DecrementPauseCounter ();
            }

            // If not all tasks have been started, start the remaining tasks.
            if (!AreAllTasksStarted ()) {
                StartTasks ();
            }
        }

        private void StartTasks () {
            if (!IsExecutionInProgress ()) {
                throw new InvalidOperationException ("Should not be called when no execution task is "
                                                     + "pending (bug in TaskScheduler.).");
            }

            // A single pass. Tasks made ready by completions are picked up when
            // OnTaskStatusChanged calls StartTasks again.
            foreach(TaskInfo taskInfo in mTaskInfoList) {
                if (!taskInfo.IsTaskStarted () && taskInfo.AreDependenciesSatisfied ()) {
                    TaskHandle taskHandle = taskInfo.StartTask ();
                    ++mStartedTaskCount;
                    // Handles that are already done still notify later through the deferred event,
                    // so they are counted as completed.
                    taskHandle.AddEventHandler (mEventHandler);
                }
            }
        }

        private bool IsExecutionInProgress () {
            return mClientTaskHandle != null && !mClientTaskHandle.IsDone;
        }
        

        //===========================================================================
        private bool AreAllTasksStarted () {
            // Returns true when no run is in progress. For example, after a failure the handle is
            // null and no further tasks start.
            return !IsExecutionInProgress () || mStartedTaskCount == mTaskInfoList.Count;
        }

        private bool AreAllTasksDone () {
            return IsExecutionInProgress () && mCompletedTaskCount == mTaskInfoList.Count;
        }

        private void OnTaskStatusChanged (TaskHandle aTaskHandle) {
            // Keep completed tasks count.
            if (aTaskHandle.IsDone) {
                // Counted before the checks below. For example, with 3 tasks the third completion
                // makes the completed count equal 3 and ends the run.
                ++mCompletedTaskCount;
                
                // Start new tasks that can be executed.
                if (!AreAllTasksStarted ()) {
                    StartTasks ();
                }
                else if (AreAllTasksDone ()) {
                    mClientTaskHandle.TerminateTask (true);
                    mClientTaskHandle = null;

                    // Handles are reset, as on a failure, so any later run starts every task again.
                    foreach (TaskInfo taskInfo in mTaskInfoList) {
                        taskInfo.ResetTask ();
                    }
                }
            }

            // If the task has completed with an error, consider the executed of all the tasks as
            // failed. Failures after the first one find no run in progress and are ignored.
            else if (IsExecutionInProgress ()) {
                // The first failure ends the run as failed.
                mClientTaskHandle.TerminateTask (false);
                mClientTaskHandle = null;
                foreach (TaskInfo taskInfo in mTaskInfoList) {
                    taskInfo.ResetTask ();
                }
            }
        }

        private uint mStartedTaskCount;
        private uint mCompletedTaskCount;
        private ExecutionTask mExecutionTask;
        private MasterTaskHandle mClientTaskHandle;
        private EventHandler mEventHandler;
    }
}
