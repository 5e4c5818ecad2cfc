using System;
using System.Collections.Generic;

namespace GameFlowSystem {
    /// <summary>
    /// Defers calls to the next dispatch. Register only queues the handler, it never calls it
    /// inline; ProcessEvents calls each queued handler once, in the order of registration.
    /// </summary>
    public class EventSender {

        public interface IEventHandler {
            void OnProcessEvent ();
        }

        public void Register (IEventHandler aEventHandler) {
            mEventHandlerQueue.Enqueue (aEventHandler);
        }

        /**
         * Dispatches the queued events. Handlers registered during the dispatch are queued
         * behind the others and run in the same dispatch.
         **/
        public void ProcessEvents () {
            while (mEventHandlerQueue.Count > 0) {
                mEventHandlerQueue.Dequeue ().OnProcessEvent ();
            }
        }

        //==============
        // PRIVATE DATA
        private Queue<IEventHandler> mEventHandlerQueue = new Queue<IEventHandler> ();
    }
}
