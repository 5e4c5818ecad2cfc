using System;
using System.Collections.Generic;

namespace GameFlowSystem {


    /**
     * This class represents a unit of functionality that can be executed by a RunnableList.
     **/
    public abstract class Runnable {
        /// <summary>
        /// The list cannot be swapped while the runnable is running, because Stop must remove the
        /// runnable from the same list that Start added it to.
        /// </summary>
        public RunnableList RunnableList {get {return mRunnableList;}
            set {if (mIsRunning) {
                    throw new InvalidOperationException ("Cannot set this property when the object is running.");                    
                } 
                mRunnableList = value;
            }
        }
        public bool IsRunning {get {return mIsRunning;}}
        //=================================================================================================
        
        /**
         * This method is automatically called by the runnable list that owns this instance.
         * It executes the unit of functionality that has to be implemented by the derived class.
         **/
        public abstract void Run ();
        
        
        /**
         * Constructor of the Runnable class.
         **/
        protected Runnable () {
        }
        
        
        /**
         * This method adds the instance to the runnable list and allows the owner to activate the unit of functionality it
         * specifies.
         **/
        public void Start () {
            if (mIsRunning) {
                throw new InvalidOperationException ("Object is already running.");
            }

            if (mRunnableList == null) {
                throw new InvalidOperationException ("The RunnableList property was not set.");
            }

            // Added items take effect only on the next RunnableList.Run, never partway through the
            // current pass.
            mRunnableList.Add (this);
            mIsRunning = true;
        }

        /**
         * This methodremoves the instance from the runnable list and prevents it from being executed again.
         **/        
        public void Stop () {
            if (!mIsRunning) {
                throw new InvalidOperationException ("Object is not running.");
            }
            
            // Removal only nulls the list slot, so calling Stop from inside Run is allowed.
            mRunnableList.Remove (this);
            mIsRunning = false;
        }

        //================
        // PRIVATE FIELDS
        private RunnableList mRunnableList;
        private bool mIsRunning;
    }    
}
