using System;

namespace GameFlowSystem {
    /// <summary>
    /// Finishes done when every added handle is done. It fails on the first failure.
    /// </summary>
    public class TaskHandleGroup : TaskHandle {

        /**
         * Constructor
         **/
        public TaskHandleGroup (Domain aDomain) : base (aDomain, Status.eActive) {
            mEventHandler = new EventHandler (this);
        }

        /**
         * This method adds a task to this task group.
         * @note When this method is called, it automatically registers an event
         * handler to it. Like this, you should explicitelly call TerminateCreation ()
         * when you do not intend to add more tasks to this group.
         *
         * @param aTask A task that should be added to this group.
         **/
        public void Add (TaskHandle aTaskHandle) {
            if (aTaskHandle == null) {
                throw new ArgumentNullException ("aTask");
            }

            if (mIsCreationDone) {
                throw new InvalidOperationException ("Cannot add task, creation phase "
                                                     + "is done.");
            }
            
            // Handles that are already done are not counted, so they cannot hold the group open.
            if (!aTaskHandle.IsDone) {
                aTaskHandle.AddEventHandler (mEventHandler);
                // Failed handles are counted and subscribed, so their deferred notification still
                // fails the group.
                ++mPendingTaskCount;
            }                       
        }        

        /**
         * This method tells this task handle that we are done adding tasks. The task
         * handle becomes the owner of all the tasks that were added.
         **/
        public void TerminateCreation () {
            if (!mIsCreationDone) {
                mIsCreationDone = true;
                // Without this branch, a group whose members were all done before
                // TerminateCreation would never finish, because no event would arrive. A group
                // that a member has already failed stays failed.
                if (mPendingTaskCount == 0 && TaskStatus == TaskHandle.Status.eActive) {
                    SetDone ();
                }
            }
        }

        /**
         * The task event handler class calls this method when a task status changes
         * for any of the task owned by this group.
         **/
        private void OnTaskStatusChanged(TaskHandle aTaskHandle) {
            --mPendingTaskCount;
            
            if (aTaskHandle.IsDone) {
                // The creation check stops the group from finishing while members are still being
                // added. The status check stops a second SetDone after an earlier failure.
                if(mPendingTaskCount == 0 && mIsCreationDone && 
                   TaskStatus == TaskHandle.Status.eActive) {
                    SetDone ();
                }
            }
            // The status check stops a second SetFailed, which would throw inside SetStatus,
            // when another member fails after the group has failed.
            else if (TaskStatus == TaskHandle.Status.eActive) {
                SetFailed ();
            }
        }

        //==============
        // PRIVTE CLASS
        private class EventHandler : TaskHandle.IEventHandler {

            public EventHandler (TaskHandleGroup aOwner) {
                mOwner = aOwner;
            }
            
            public void OnTaskStatusChanged(TaskHandle aTaskHandle) {
                mOwner.OnTaskStatusChanged (aTaskHandle);
            }

            //==============
            // PRIVATE DATA
            private TaskHandleGroup mOwner;
        }

        //==============
        // PRIVATE DATA
        private EventHandler mEventHandler;
        private uint mPendingTaskCount;
        private bool mIsCreationDone;
    }
}
