/*
 * Runs tasks strictly one after another in push order. Push wraps each task with a new
 * MasterTaskHandle for the caller and tries to start it. When the running task's execution handle
 * reports a change, the caller's handle is ended, and the next task is dequeued and started. A
 * pause counter stops new tasks from starting and is forwarded to whichever task is current, so
 * pausing the queue also pauses the task in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GameFlowSystem {
    public class TaskQueue {
        public bool AreTasksPending () {
            // Counts the running task as well as those waiting in the queue.
            return mClientTaskHandle != null || mQueue.Count > 0;
        }

        public void FlushPendingTasks () {
            foreach (TaskInfo taskInfo in mQueue) {
                // Only waiting tasks are ended as failed; the task already running keeps going and
                // its handle ends normally.
                taskInfo.mClientTaskHandle.TerminateTask (false);
            }
            mQueue.Clear ();
        }

        public Domain Domain {get {return mDomain;}}
        //=================================================================================================

        public TaskQueue (Domain aDomain) {
            mDomain = aDomain;
            mEventHandler = new EventHandler (this);
        }

        public TaskHandle Push (Task aTask) {
            if (aTask == null) {
                throw new ArgumentNullException ("aTask");
            }

            MasterTaskHandle taskHandle = new MasterTaskHandle (Domain);
            mQueue.Enqueue (new TaskInfo (aTask, taskHandle));
            // If nothing is running and the queue is not paused, the pushed task starts before
            // Push returns.
            Update ();
            
            return taskHandle;
        }

        public void IncrementPauseCounter () {
            ++mPauseCounter;
            if (mCurrentTask != null) {
                // The running task gets one increment per queue increment, and OnTaskStatusChanged
                // gives these back if the task ends while the queue is paused.
                mCurrentTask.IncrementPauseCounter ();
            }
        }

        public void DecrementPauseCounter () {
            if (mPauseCounter == 0) {
                throw new InvalidOperationException ("'mPauseCounter' is already zero.");
            }

            --mPauseCounter;
            if (mCurrentTask != null) {
                mCurrentTask.DecrementPauseCounter ();
            }

            // Reaching zero lets Update start the next waiting task.
            Update ();
        }

        private void Update () {
            // Starts at most one task per call; the others start from OnTaskStatusChanged as each
            // one ends, whether it succeeded or failed.
            if (!IsExecutionInProgress () && mPauseCounter == 0 && mQueue.Count > 0) {
                TaskInfo taskInfo = mQueue.Dequeue ();
                mClientTaskHandle = taskInfo.mClientTaskHandle;
                mCurrentTask = taskInfo.mTask;
                TaskHandle currentTaskExecutionHandle = mCurrentTask.Execute ();
                
                if (currentTaskExecutionHandle == null) {
                    throw new InvalidOperationException ("ExecuteTask() method returned "
                                                         + "a null reference.");
                }
                
                // The queue listens on the task's own execution handle, not on the client handle
                // it gave out.
                currentTaskExecutionHandle.AddEventHandler (mEventHandler);
            }
        }

        private bool IsExecutionInProgress () {
            return mClientTaskHandle != null && !mClientTaskHandle.IsDone;
        }

        private void OnTaskStatusChanged (TaskHandle aTaskHandle) {
            // The caller's handle ends as the task did, done or failed.
            mClientTaskHandle.TerminateTask (aTaskHandle.IsDone);
            // Cleared before Update so that IsExecutionInProgress is false and the next task can
            // start.
            mClientTaskHandle = null;
            // A task that ends while the queue is paused gets back the pauses the queue gave it.
            for (uint i = 0; i < mPauseCounter; ++i) {
                // Example: after two queue pauses the task holds 2 from the queue; two decrements
                // bring it back to 0, so a later run of the same task does not start paused.
                mCurrentTask.DecrementPauseCounter ();
            }
            mCurrentTask = null;
            Update ();
        }

        private class EventHandler : TaskHandle.IEventHandler {
            
            public EventHandler (TaskQueue aOwner) {
                mOwner = aOwner;
            }
            
            public void OnTaskStatusChanged (TaskHandle aTaskHandle) {
                mOwner.OnTaskStatusChanged (aTaskHandle);
            }

            //==============
            // PRIVATE DATA
            private TaskQueue mOwner;
        }
        
        private class TaskInfo {

            public TaskInfo (Task aTask, MasterTaskHandle aClientTaskHandle) {
                mTask = aTask;
                mClientTaskHandle = aClientTaskHandle;
            }
        
            //==============
            // PRIVATE DATA          
            public Task mTask;
            public MasterTaskHandle mClientTaskHandle;
        }

        //==============
        // PRIVATE DATA          
        private Queue<TaskInfo> mQueue = new Queue<TaskInfo>();
        private MasterTaskHandle mClientTaskHandle;
        private Task mCurrentTask;
        private uint mPauseCounter;
        private Domain mDomain;
        private EventHandler mEventHandler;        
    }
}
