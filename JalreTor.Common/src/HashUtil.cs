/*
 * Keeps integer tallies in an untyped Hashtable, starting a missing key's count at the given
 * amount.
 */
using System;
using System.Collections;

namespace JalreTor.Common
{
    public class HashUtil
    {
        public static void IncHashValue(Hashtable ht, string key, int add){
            try{
                if (ht.ContainsKey(key))
                {                   
                    // A non-int value makes this cast throw, so the entry is left unchanged.
                    ht[key] = (int)ht[key] + add;
                }
                else{
                    ht[key] = add;
                }
            } catch (Exception e){
                Console.WriteLine(e);
            }
        }
    }
}
