/*
 * Runs a set of Runnable objects once per call to Run and records the frame duration for them to
 * read. Changes made between or during passes are deferred: Add places a runnable in a side list
 * that is merged at the start of the next Run, and Remove replaces its entry with null, which a
 * later Run sweeps out.
 */
using System;
using System.Collections.Generic;

namespace GameFlowSystem {
    public class RunnableList {
        public float FrameDuration {get {return mFrameDuration;}}
        //=================================================================================================
        
        public void Run (float aFrameDuration) {
            if (mIsRunning) {
                throw new InvalidOperationException ("The RunnableList.Run() method was called recursively.");
            }

            mIsRunning = true;
            mFrameDuration = aFrameDuration;

            // Merging before the null sweep means a runnable added and removed between two passes
            // is dropped without ever running.
            if (mNewRunnableList.Count > 0) {
                mMainRunnableList.AddRange (mNewRunnableList);
                mNewRunnableList.Clear ();
            }

            if (mNullPointerCount > 0) {
                mMainRunnableList.RemoveAll (delegate (Runnable runnable) {
                        return runnable == null;
                    });
                mNullPointerCount = 0;
            }
            
            // A runnable that throws still ends the pass, so the next frame runs the list again.
            try {
                RunList (mMainRunnableList);
            }
            finally {
                mIsRunning = false;
            }
        }

        /**
         * Adds a runnable to this list.
         *
         * @param aRunnable The Runnable to be added.
         **/
        internal void Add (Runnable aRunnable) {
            // Goes to the side list so a runnable started during a pass does not run until the
            // next Run call.
            mNewRunnableList.Add (aRunnable);
        }

        /**
         * Removes a runnable object from *any* list it may have been added to.
         **/
        internal void Remove (Runnable aRunnable) {
            int index = mMainRunnableList.FindIndex (delegate (Runnable runnable) {
                return Object.ReferenceEquals (runnable, aRunnable);
                });           
            
            if (index > -1) {
                // Nulling instead of removing keeps the indexes of the loop in RunList stable, and
                // that loop skips null slots.
                mMainRunnableList[index] = null;
            }
            else{
                index = mNewRunnableList.FindIndex (delegate (Runnable runnable) {
                    return Object.ReferenceEquals (runnable, aRunnable);
                    });
                    
                if (index > -1) {
                    mNewRunnableList[index] = null;
                }
            }

            // The count rises on every call; any nonzero value makes the next Run sweep the nulls.
            ++mNullPointerCount;
        }

        private void RunList (List<Runnable> aRunnableList) {
            // Count is read on each step, but additions go to the side list, so this list does not
            // grow during the loop.
            for (int i = 0; i < aRunnableList.Count; ++i) {
                Runnable runnable = aRunnableList[i];
                if (runnable != null) {
                    runnable.Run ();
                }
            }
        }

        //================
        // PRIVATE FIELDS
        private List<Runnable> mMainRunnableList = new List<Runnable> ();
        private List<Runnable> mNewRunnableList = new List<Runnable> ();
        private bool mIsRunning;
        private uint mNullPointerCount;
        private float mFrameDuration;
    }    
}
