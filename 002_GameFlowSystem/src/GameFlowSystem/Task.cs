using UnityEngine;
using System;


namespace GameFlowSystem {
    /// <summary>
    /// Base unit of work. Execute defers the actual start to the EventSender. OnStart returns a
    /// handle whose status ends the task. Run is called every frame while that handle is active and
    /// the task is not paused.
    /// </summary>
    public abstract class Task {
        /// <summary>
        /// Executing means the master handle exists and is not done, so a failed task still reads
        /// as executing.
        /// </summary>
        public bool IsExecuting {get {return mMasterTaskHandle != null && !mMasterTaskHandle.IsDone;}}
        public uint PauseCounter {get {return mPauseCounter;}}
        public bool IsPaused {get {return mPauseCounter > 0;}}
        public virtual string Name {get {return GetType ().Name;} }
        public Domain Domain {get { return mDomain; } }
        //=============================================================================

        /**
         * Constructor.
         **/
        public Task (Domain aDomain) {
            mDomain = aDomain;
            mTaskStarter = new TaskStarter (this);
            mEventHandler = new EventHandler (this);
            mRunnableProxy = new RunnableProxy (this);
            mRunnableProxy.RunnableList = aDomain.RunnableList;
        }

        /**
         * This method gets called when a task is started. Performs initialization.
         **/ 
        protected abstract TaskHandle OnStart ();

        /**
         * Executes this task. Derived tasks must override OnStart to initialize their
         * state properly.
         **/
        public TaskHandle Execute () {
            if (IsExecuting) {
                throw new InvalidOperationException ("Already executing a task.");
            }

            // The start is deferred through the EventSender rather than called inline, so Execute
            // returns its handle before OnStart runs.
            mIsStartTaskPending = true;
            Domain.EventSender.Register (mTaskStarter);

            mMasterTaskHandle = new MasterTaskHandle (Domain);
            return mMasterTaskHandle;
        }

        /**
         * @note The TaskQueue class uses this method to pause a job.
         * You should avoid using this method unless you really know it it for.
         **/
        public void IncrementPauseCounter () {
            ++mPauseCounter;

            // If we just paused the task, notify subclasses via the OnPause method.
            if (mPauseCounter == 1) {
 
                // Tracks whether OnPause actually ran, so that OnResume is only called to balance
                // a real pause. A task paused before it starts gets neither call.
                mWasOnPauseMethodCalled = false; // Reset the flag.

                // If we are already executing and not about to finish, just
                // OnPause so subclasses can act on our paused state.
                if (mOnStartTaskHandle != null && !mOnStartTaskHandle.IsDone) {
                    mWasOnPauseMethodCalled = true; // Remember.

                    if (msClassEventHandler != null) {
                        msClassEventHandler.OnPause (this);
                    }

                    // Notify subclasses.
                    OnPause ();
                }
            }
        }

        /**
         * @note The TaskQueue class uses this method to resume a job.
         * You should avoid using this method unless you really know it it for.
         **/ 
        public void DecrementPauseCounter () {
            // Underflow guard for the unsigned counter.
            if (mPauseCounter == 0) {
                throw new InvalidOperationException ("Pause counter is already zero.");
            }

            --mPauseCounter;

            // If we have not counters on (i.e. not paused), restart.
            if (mPauseCounter == 0) {
                // If we paused the job, then we need to resumed it,
                if (mWasOnPauseMethodCalled) {
                    if (msClassEventHandler != null) {
                        msClassEventHandler.OnResume (this);
                    }

                    // Notify subclasses (if the method was called previously).
                    OnResume ();
                }

                // Resume execution of the task.
                if (mIsStartTaskPending) {
                    // If the task was paused before its deferred start ran, ExecutePendingTask
                    // skipped the start and left it pending. Re-registering here starts it now.
                    Domain.EventSender.Register (mTaskStarter);
                }
            }
        }

        public static IClassEventHandler ClassEventHandler {
            get { return msClassEventHandler; }
            set { msClassEventHandler = value; }
        }

        /**
         * This method gets called from IncrementPauseCounter when the pause counter
         * is 1 (Paused). Pause any operation if necessary.
         **/ 
        protected virtual void OnPause () { }

        /**
         * This method gets called from DecrementPauseCounter when the pause counter
         * gets to zero (Not paused). Resume any paused operation here.
         **/ 
        protected virtual void OnResume () {}

        /**
         * This is the main method of a task which should perform the operations the
         * task is supposed to achieve. This method is called once per game cycle while
         * the job is importand and pending execution.
         **/
        protected virtual void Run () {}

        private void ExecutePendingTask () {
            // A start event that arrives while paused is dropped. The flag stays set, so
            // DecrementPauseCounter can retry.
            if (mIsStartTaskPending && mPauseCounter == 0) {
                mIsStartTaskPending = false;

                if (msClassEventHandler != null) {
                    msClassEventHandler.OnStart (this);
                }

                mOnStartTaskHandle = OnStart ();
                if (mOnStartTaskHandle == null) {
                    throw new InvalidOperationException ("OnStart() method returned a null reference.");
                }
                // The handler is attached before the status is checked, so a handle that finished
                // inside OnStart is still reported through the deferred notification.
                mOnStartTaskHandle.AddEventHandler (mEventHandler);

                // If we are already done, don't start the task. That way, the subclass Task
                // designer does not have to worry about the case were the OnStart method called
                // SetDone, because the Run method will *not* be allowed called then.
                if (mOnStartTaskHandle.TaskStatus == TaskHandle.Status.eActive) {
                    mRunnableProxy.Start ();
                }
            }
        }

        /// <summary>
        /// Runs on a deferred event, possibly after the master handle was already cleared. The
        /// status of the OnStart handle, done or failed, is forwarded to the caller.
        /// </summary>
        private void OnTaskStatusChanged (TaskHandle aTaskHandle) {
            // If the runnable is running, stop it.
            if (mRunnableProxy.IsRunning) {
                mRunnableProxy.Stop ();                
            }

            // The handles are cleared after they are terminated, so IsExecuting reads false and
            // the task can be executed again.
            mMasterTaskHandle.TerminateTask (aTaskHandle.IsDone);
            mMasterTaskHandle = null;
            mOnStartTaskHandle = null;

            if (msClassEventHandler != null && aTaskHandle.IsDone) {
                msClassEventHandler.OnTerminated (this);
            }
        }

        private class TaskStarter : EventSender.IEventHandler {
            
            public TaskStarter (Task aOwner) {
                mOwner = aOwner;
            }
            
            public void OnProcessEvent () {
                mOwner.ExecutePendingTask ();
            }

            //==============
            // PRIVATE DATA
            private Task mOwner;
        }
        
        private class EventHandler : TaskHandle.IEventHandler {
            
            public EventHandler (Task aOwner) {
                mOwner = aOwner;
            }
            
            public void OnTaskStatusChanged (TaskHandle aTaskHandle) {
                mOwner.OnTaskStatusChanged (aTaskHandle);
            }

            //==============
            // PRIVATE DATA
            private Task mOwner;
        }
        
        private class RunnableProxy : Runnable {
            
            public RunnableProxy (Task aOwner) {
                mOwner = aOwner;
            }
            
            public override void Run () {
                // Rechecking TaskStatus ensures that the Run method is *not* called after
                // the task has failed, and IsPaused that it is not called while paused.
                if (mOwner.mOnStartTaskHandle.TaskStatus == TaskHandle.Status.eActive && !mOwner.IsPaused) {
                    mOwner.Run ();
                }
            }

            //==============
            // PRIVATE DATA
            private Task mOwner;
        }

        public interface IClassEventHandler {
            void OnStart (Task aObject);
            void OnTerminated (Task aObject);
            void OnPause(Task aObject);
            void OnResume(Task aObject);
        }

        /// <summary>
        /// Static, so one handler observes the lifecycle of every task in every domain.
        /// </summary>
        private static IClassEventHandler msClassEventHandler;
        //==============
        // PRIVATE DATA
        private Domain mDomain;
        private RunnableProxy mRunnableProxy;
        private bool mWasOnPauseMethodCalled;
        private TaskStarter mTaskStarter;
        private uint mPauseCounter;
        private bool mIsStartTaskPending;
        private MasterTaskHandle mMasterTaskHandle;
        private TaskHandle mOnStartTaskHandle;
        private EventHandler mEventHandler;
    }
}
