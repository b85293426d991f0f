/*
 * Keeps an int only in encoded form, split into two values, two random numbers and a checksum
 * through Util with shared coefficients; Add and Remove decode, adjust and re-encode.
 */
using UnityEngine;

public class FuzzedInt{
    public int rand1;
    public int val1;
    public int rand2;
    public int val2;
    public int checksum;

    public static FuzzedInt Create(ref FuzzingCoefficients fc,int initialAmount = 0){
        var v = new FuzzedInt();
        v.Set(ref fc,initialAmount);
        return v;
    }

    public void Add(ref FuzzingCoefficients fc,int amount){
        Set(ref fc, Get(ref fc) + amount);
    }

    public int Get(ref FuzzingCoefficients fc) {
        int val;

        // When DecodeInt returns false, the decoded value is re-encoded so the stored parts agree
        // again.
        if(!Util.DecodeInt(fc.xor1,fc.xor2,val1,val2,rand1,rand2,checksum,out val)){
            Set(ref fc,val);
        }

        return val;
    }

    public void Remove(ref FuzzingCoefficients fc,int amount){
        Set(ref fc, Get(ref fc) - amount);
    }

    public void Set(ref FuzzingCoefficients fc,int amount){
        Util.EncodeInt(fc.xor1, fc.xor2, ref fc.random, amount, out val1, out val2, out rand1,out rand2,out checksum);
    }
}
