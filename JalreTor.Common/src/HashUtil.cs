using System;
using System.Collections;

namespace JalreTor.Common
{
    public class HashUtil
    {
        public static void IncHashValue(Hashtable ht, string key, int add){
            try{
                int iValue = 0;
                if (ht.ContainsKey(key))
                {                   
                    iValue = (int)ht[key] + add;
                    ht[key] = iValue;
                }
                else{
                    ht[key] = add;
                }
            } catch (Exception sE){
                Console.WriteLine(sE);
            }
        }
    }
}
