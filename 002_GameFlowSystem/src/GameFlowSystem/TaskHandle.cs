/*
 * Represents the outcome of an operation: a status that starts active, or as given, and changes at
 * most once through the protected SetDone or SetFailed used by subclasses. Listeners are not
 * called at the moment of the change. Instead the handle registers a notifier with the domain's
 * EventSender, and when that sender processes it, every listener is called once and then dropped.
 * A listener added after the change is kept in a pending list and notified the same way.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GameFlowSystem {
    public class TaskHandle {
        public Status TaskStatus {get {return mStatus;}}
        /// <summary>
        /// A failed handle is neither active nor done, so callers test TaskStatus to tell failure
        /// from still running.
        /// </summary>
        public bool IsDone {get {return mStatus == Status.eDone;}}
        public Domain Domain {get {return mDomain;}}
	    //=============================================================================

        public interface IEventHandler {
            void OnTaskStatusChanged (TaskHandle aTaskHandle); 
        }

        public enum Status {
            eActive,
            eDone,
            eFailed
        }

        /**
         * Constructor.
         **/
        public TaskHandle (Domain aDomain, Status aStatus = Status.eActive) {
            mDomain = aDomain;
            mEventHandlerNotifier = new EventHandlerNotifier (this);
            mStatus = aStatus;
        }

        /**
         * Adds an event handler object that the job will notify regarding its
         * finalization status. If the job is already done when the event handler
         * is added, it will receive a Notification either this frame or the next.
         *
         * @param aEventHandler An instance of the IEventHandler interface.
         **/
        public void AddEventHandler (IEventHandler aEventHandler) {
            // The same handler object may appear only once across both lists, compared by
            // reference.
            if (HasEventHandler (aEventHandler)) {
                throw new ArgumentException ("Already an event handler of this object", "aEventHandler");
            }

            if (mStatus == Status.eActive) {
                mEventHandlerList.Add (aEventHandler);
            }
            else {
                mPendingEventHandlerList.Add (aEventHandler);
                // Registers again so a handler added after the change still gets its call.
                RegisterNotificationEvent ();
            }
        }
	
        protected void SetDone () {
            SetStatus (Status.eDone);
        }

        protected void SetFailed () {
            SetStatus (Status.eFailed);
        }

        private void SetStatus (Status aStatus) {
            // Leaving active is one-way; a second SetDone or SetFailed throws.
            if (mStatus != Status.eActive) {
                throw new InvalidOperationException ("Task is not active.");
            }
            
            mStatus = aStatus;
            // With no handlers yet nothing is registered; AddEventHandler registers later when one
            // arrives.
            RegisterNotificationEvent ();
        }
    
        private void NotifyEventHandlers() {
            if (mPendingEventHandlerList.Count > 0) {
                mEventHandlerList.AddRange (mPendingEventHandlerList);
                mPendingEventHandlerList.Clear ();
            }

            foreach (IEventHandler eventHandler in mEventHandlerList) {
                eventHandler.OnTaskStatusChanged (this);
            }

            // Clearing makes each handler a one-time listener. Because the status is no longer
            // active here, a handler that adds another handler during the loop puts it in the
            // pending list, not in the list being iterated.
            mEventHandlerList.Clear ();
        }

        private bool HasEventHandler (IEventHandler aEventHandler) {
            return mEventHandlerList.Exists (
                delegate (IEventHandler eventHandler) {
                    return object.ReferenceEquals (eventHandler, aEventHandler);
                }) ||
                mPendingEventHandlerList.Exists (
                delegate (IEventHandler eventHandler) {
                    return object.ReferenceEquals (eventHandler, aEventHandler);
                });
        }

        private void RegisterNotificationEvent () {
            if (mEventHandlerList.Count > 0 || mPendingEventHandlerList.Count > 0) {
                Domain.EventSender.Register (mEventHandlerNotifier);
            }
        }

        private class EventHandlerNotifier : EventSender.IEventHandler {
            
            public EventHandlerNotifier (TaskHandle aOwner) {
                mOwner = aOwner;
            }

            public void OnProcessEvent () {
                mOwner.NotifyEventHandlers ();
            }

            //==============
            // PRIVATE DATA
            private TaskHandle mOwner;            
        }

        //==============
        // PRIVATE DATA
        private Status mStatus;
        private List<IEventHandler> mEventHandlerList = new List<IEventHandler>();
        private EventHandlerNotifier mEventHandlerNotifier;
        private List<IEventHandler> mPendingEventHandlerList = new List<IEventHandler>();
        private Domain mDomain;
    }
}
