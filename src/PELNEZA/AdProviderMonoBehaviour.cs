/*
 * Lets code on any thread schedule a delayed action on the Unity main thread. Start records the
 * main thread and schedules InvokeMainThreadQueue through the Invoke extensions.
 * InvokeOnMainThread calls the Invoke extension directly when already on that thread; otherwise it
 * queues a closure under a lock, which the drain later runs on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using PELNEZA.Extensions;
using UnityEngine;


// ReSharper disable once CheckNamespace
namespace PELNEZA
{
    public class AdProviderMonoBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Null until Start runs, so calls made earlier never match and take the queued path.
        /// </summary>
        private Thread _mainThread;

        private readonly object _updateOnMainThreadActionsLock = new object();
        private readonly Queue<Action> _updateOnMainThreadActions = new Queue<Action>();
        
        private void Start()
        {
            _mainThread = Thread.CurrentThread;
            
            this.InvokeRepeating(InvokeMainThreadQueue, 1f, 1f, true);
        }

        private void OnDestroy()
        {
            this.CancelInvoke(InvokeMainThreadQueue);
        }

        public void InvokeOnMainThread(Action action, float time)
        {
            if (ReferenceEquals(Thread.CurrentThread, _mainThread))
            {
                this.Invoke(action, time, false);
            }
            else
            {
                EnqueueActionOnMainThread(() => { this.Invoke(action, time, false); });
            }
        }
        
        private void EnqueueActionOnMainThread(Action action)
        {
            lock (_updateOnMainThreadActionsLock)
            {
                _updateOnMainThreadActions.Enqueue(action);
            }
        }

        /// <summary>
        /// Takes one action at a time under the lock but runs it outside the lock, so other threads
        /// can keep enqueuing. Actions added during a drain run in the same pass.
        /// </summary>
        private void InvokeMainThreadQueue()
        {
            if (_updateOnMainThreadActions.Count > 0)
            {
                Action action;

                do
                {
                    action = null;
                    
                    lock (_updateOnMainThreadActionsLock)
                    {
                        if (_updateOnMainThreadActions.Count > 0)
                        {
                            action = _updateOnMainThreadActions.Dequeue();
                        }
                    }

                    if (action != null)
                    {
                        action();
                    }
                } while (action != null);
            }
        }
    }
}
