/*
 * Keeps a global, ordered list of per-frame handlers, run by one hidden object that survives scene
 * loads and is created on the first AddHandler. Each frame, handlers run from the end of the list
 * toward the start, and the first one that returns true stops the rest. The newest appended
 * handler therefore gets the first chance to consume the frame. Handlers whose behaviour has been
 * destroyed are dropped when the loop reaches them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.ZenraNo.UI
{
    public class BEvents : MonoBehaviour
    {
        public delegate bool UpdateHandler();

        static BEvents instance;

        static List<KeyValuePair<MonoBehaviour, UpdateHandler>> list =
            new List<KeyValuePair<MonoBehaviour, UpdateHandler>>();

        static bool currentListInIteration;

        static void Init()
        {
            if (!instance)
            {
                GameObject go = new GameObject(typeof(BEvents).Name);
                DontDestroyOnLoad(go);
                instance = go.AddComponent<BEvents>();
            }
        }

        /// <summary>
        /// With append false, the handler is inserted at the front, which the backward loop reaches
        /// last.
        /// </summary>
        public static void AddHandler(MonoBehaviour behaviour, UpdateHandler handler, bool append = true)
        {
            Init();

            PrepareListForModify();
                
            var pair = new KeyValuePair<MonoBehaviour, UpdateHandler>(behaviour, handler);
            if (append)    
                list.Add(pair);
            else
                list.Insert(0, pair); 
        }

        public static void RemoveHandler(MonoBehaviour behaviour, UpdateHandler handler)
        {
            PrepareListForModify();

            var pair = new KeyValuePair<MonoBehaviour, UpdateHandler>(behaviour, handler);
            // Matches on both the behaviour and the delegate; delegates are equal when they wrap
            // the same method on the same target.
            list.Remove(pair);
        }

        /// <summary>
        /// Copy on write: a change made while Process is looping goes into a fresh copy. The loop
        /// keeps walking its own snapshot, and the change takes effect on the next frame.
        /// </summary>
        static void PrepareListForModify()
        {
            if (currentListInIteration)
            {
                list = new List<KeyValuePair<MonoBehaviour, UpdateHandler>>(list);
                currentListInIteration = false;
            }
        }

        static void Process()
        {
            currentListInIteration = true;
            try
            {
                // Snapshot of the list as it was when the loop began.
                var _list = list;
                for (int i = _list.Count - 1; i >= 0; i--)
                {
                    KeyValuePair<MonoBehaviour, UpdateHandler> pair = _list[i];

                    if (!pair.Key)
                    {
                        RemoveHandler(pair.Key, pair.Value);
                    }
                    else
                    {
                        UpdateHandler handler = pair.Value;
                        if (handler != null)
                        {
                            if (handler())
                                break;
                        }
                    }
                }
            }
            catch (Exception error)
            {
                throw error;
            }
            finally
            {
                currentListInIteration = false;
            }
        }
       
        private void Update()
        {
            Process();
        }
    }
}
