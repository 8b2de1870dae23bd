/*
 * Runs queued IEnumerator coroutines by hand. Each StartCoroutine call advances every queued
 * enumerator one step and drops those that have finished, so it must be called repeatedly, such as
 * once per frame.
 */
using System.Collections;
using System.Collections.Generic;

namespace CaldaNix
{
    internal class OrangeCoroutine
    {
        private static List<IEnumerator> coroutineList = new List<IEnumerator>();
        
        public static void StartCoroutine()
        {
            int index = 0;
            // The index moves on only when nothing is removed, because RemoveAt shifts the next
            // entry into the current slot. Count is read again on each check, so a coroutine added
            // during a step also runs in the same pass.
            while (index < coroutineList.Count)
            {
                if (!coroutineList[index].MoveNext())
                    coroutineList.RemoveAt(index);
                else
                    ++index;
            }
        }   
        
        public static void AddCoroutine(IEnumerator enumFunc)
        {
            coroutineList.Add(enumFunc);
        }
    }
}
