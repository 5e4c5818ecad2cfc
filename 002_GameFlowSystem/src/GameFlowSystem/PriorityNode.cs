/*
 * Arranges nodes in a tree where activating a node pauses every node below it and deactivating
 * resumes them. Activate and deactivate requests are pushed as tasks onto the node's own
 * TaskQueue, so they run one after another. Each task walks the subtree, raising or lowering a
 * per-node pause counter; OnPause runs when a counter goes from zero to one and OnResume when it
 * returns to zero. The handles from that walk are gathered into TaskHandleGroups that become the
 * request's result.
 */
using System;
using System.Collections.Generic;

namespace GameFlowSystem {
    public class PriorityNode {
        
        /// <summary>
        /// The counter rises by one for each active ancestor, so the node stays paused until every
        /// one of them has deactivated.
        /// </summary>
        public bool IsPaused {get { return mCounter != 0; } }
        public Domain Domain {get { return mTaskQueue.Domain; }}
        //=================================================================================================



        
        public PriorityNode (Domain aDomain) {
            mTaskQueue = new TaskQueue (aDomain);
            // The same two task objects are pushed on every request; the queue runs one at a time,
            // so a repeated request waits for the previous one to end.
            mActivateNodeTask = new ActivateNodeTask (this);
            mDeactivateNodeTask = new DeactivateNodeTask (this);
        }
        
        public void AddChild (PriorityNode aChild) {
            if (aChild == null){
                throw new ArgumentNullException ("aChild");
            }

            // Both nodes must be inactive and unpaused, otherwise the child would join with a
            // counter that does not match the active ancestors above it, and a later deactivate
            // would lower it wrongly.
            if (mIsNodeActive || aChild.mIsNodeActive) {
                throw new InvalidOperationException ("The current node and the child node must be inactive to "
                                                     + "perform this operation.");
            }

            if (mCounter > 0 || aChild.mCounter > 0) {
                throw new InvalidOperationException ("The current node or the child node cannot be paused to "
                                                     + "perform this operation.");
            }

            mChildren.Add (aChild);            
        }

        //=============================================================================



        public TaskHandle PushActivateRequest () {
            return mTaskQueue.Push (mActivateNodeTask);
        }
        
        public TaskHandle PushDeactivateRequest () {
            return mTaskQueue.Push (mDeactivateNodeTask);
        }

        /// <summary>
        /// The default returns the domain's DoneTaskHandle; an override can return a handle that is
        /// still active, and the TaskHandleGroup that collects it then waits for it.
        /// </summary>
        protected virtual TaskHandle OnPause () {
            return mTaskQueue.Domain.DoneTaskHandle;
        }

        protected virtual TaskHandle OnResume () {
            return mTaskQueue.Domain.DoneTaskHandle;
        }

        private class ActivateNodeTask : Task {
            
            public ActivateNodeTask (PriorityNode aOwner) : base (aOwner.Domain) {
                mOwner = aOwner;
            }

            protected override TaskHandle OnStart () {
                return mOwner.Activate ();
            }
            
            //==============
            // PRIVATE DATA
            private PriorityNode mOwner;
        }
                
        private class DeactivateNodeTask : Task {
            
            public DeactivateNodeTask (PriorityNode aOwner) : base (aOwner.Domain) {
                mOwner = aOwner;
            }
            
            protected override TaskHandle OnStart () {
                return mOwner.Deactivate ();
            }
                    
            //==============
            // PRIVATE DATA
            private PriorityNode mOwner;            
        }

        /// <summary>
        /// Runs only from the activate task's OnStart, so the returned group becomes that task's
        /// result; activating twice without a deactivate in between throws.
        /// </summary>
        private TaskHandle Activate () {
            if (mIsNodeActive) {
                throw new InvalidOperationException ("Node is already active.");
            }

            mIsNodeActive = true;
            return IncrementChildrenCounters ();
        }

        private TaskHandle Deactivate () {
            if (!mIsNodeActive) {
                throw new InvalidOperationException ("Node is not active.");
            }

            mIsNodeActive = false;
            return DecrementChildrenCounters ();
        }

        private TaskHandle IncrementCounter () {
            // A node whose own activate or deactivate request is queued or running cannot be
            // paused or resumed by an ancestor.
            if (mTaskQueue.AreTasksPending ()) {
                throw new InvalidOperationException ("Cannot increment the counter of this node while an "
                                                     + "operation is pending on it.");
            }

            TaskHandleGroup taskHandle = new TaskHandleGroup (Domain);

            ++mCounter;
            // Only the change from zero to one calls OnPause. Example: A has child B, B has child
            // C, and B is already active, so C is at 1; activating A raises B to 1 and calls
            // B.OnPause, then raises C to 2 without calling OnPause again.
            if (mCounter == 1) {
                taskHandle.Add (OnPause ());
            }

            // The increment always continues to the children, whatever the count, so each active
            // ancestor adds one to every node below it.
            taskHandle.Add (IncrementChildrenCounters ());            

            // TerminateCreation must follow the last Add; a group whose members are all already
            // done then finishes at once.
            taskHandle.TerminateCreation ();
            return taskHandle; 
        }            


        private TaskHandle DecrementCounter () {
            if (mTaskQueue.AreTasksPending ()) {
                throw new InvalidOperationException ("Cannot decrement the counter of this node while an "
                                                     + "operation is pending on it.");
            }

            TaskHandleGroup taskHandle = new TaskHandleGroup (Domain);

            --mCounter;
            // Resume happens only when the last active ancestor deactivates; in the example above,
            // deactivating A brings C back to 1, so C stays paused.
            if (mCounter == 0) {
                taskHandle.Add (OnResume ());                
            }

            taskHandle.Add (DecrementChildrenCounters ());            

            taskHandle.TerminateCreation ();
            return taskHandle;             
        }

        private TaskHandle IncrementChildrenCounters () {
            TaskHandleGroup taskHandle = new TaskHandleGroup (Domain);

            foreach (PriorityNode child in mChildren) {
                taskHandle.Add (child.IncrementCounter ());
            }

            taskHandle.TerminateCreation ();
            return taskHandle;
        }

        private TaskHandle DecrementChildrenCounters () {
            TaskHandleGroup taskHandle = new TaskHandleGroup (Domain);

            foreach (PriorityNode child in mChildren) {
                taskHandle.Add (child.DecrementCounter ());
            }

            taskHandle.TerminateCreation ();
            return taskHandle;
        }

        //==============
        // PRIVATE DATA
        private List<PriorityNode> mChildren = new List<PriorityNode>();
        private bool mIsNodeActive;
        private uint mCounter;
        private TaskQueue mTaskQueue;
        private ActivateNodeTask mActivateNodeTask;
        private DeactivateNodeTask mDeactivateNodeTask;        
    }
}
