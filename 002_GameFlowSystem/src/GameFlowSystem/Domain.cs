using System;

namespace GameFlowSystem {
    /// <summary>
    /// The hub shared by every object of one game flow context. Its owner calls Run once per frame.
    /// </summary>
    public class Domain {
        public RunnableList RunnableList {get {return mRunnableList;}}
        public EventSender EventSender {get {return mEventSender;}}
        /// <summary>
        /// A handle that is already done, shared by everything that has nothing to wait for.
        /// </summary>
        public TaskHandle DoneTaskHandle {get {return mDoneTaskHandle;}}
        //=================================================================================================

        /**
         * Constructor.
         **/
        public Domain () {
            mRunnableList = new RunnableList ();
            mEventSender = new EventSender ();
            mDoneTaskHandle = new TaskHandle (this, TaskHandle.Status.eDone);
        }

        /**
         * The per-frame pump: dispatches the queued events first, then runs the runnable list once.
         *
         * @param aFrameDuration The duration of the frame, in seconds.
         **/
        public void Run (float aFrameDuration) {
            mEventSender.ProcessEvents ();
            mRunnableList.Run (aFrameDuration);
        }

        //==============
        // PRIVATE DATA
        private RunnableList mRunnableList;
        private EventSender mEventSender;
        private TaskHandle mDoneTaskHandle;
    }
}
