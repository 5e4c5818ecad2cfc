using System;

namespace GameFlowSystem {
    /// <summary>
    /// A handle that its owner ends. It starts active; TerminateTask makes it done or failed.
    /// </summary>
    public class MasterTaskHandle : TaskHandle {

        /**
         * Constructor.
         **/
        public MasterTaskHandle (Domain aDomain) : base (aDomain, Status.eActive) {
        }

        public void TerminateTask (bool aIsDone) {
            if (aIsDone) {
                SetDone ();
            }
            else {
                SetFailed ();
            }
        }
    }
}
