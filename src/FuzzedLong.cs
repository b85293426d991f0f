/*
 * Keeps a long only in encoded form as two 32-bit halves, each with its own values, random numbers
 * and checksum, handled by Util with shared coefficients passed by reference so encoding can
 * update fc.random. Add and Remove go through Get then Set, so every change re-encodes both
 * halves. MyToString dumps the coefficients and all stored parts as text.
 */
using UnityEngine;
using System.Text;

public class FuzzedLong {

    public uint upperRand1;
    public uint upperRand2;
    public uint lowerRand1;
    public uint lowerRand2;
    public uint upperVal1;
    public uint upperVal2;
    public uint lowerVal1;
    public uint lowerVal2;
    public uint upperChecksum;
    public uint lowerChecksum;

    public static FuzzedLong Create(ref FuzzingCoefficients fc, long initialAmount = 0) {
        FuzzedLong v = new FuzzedLong();
        v.Set(ref fc, initialAmount);
        return v;
    }

    public void Add(ref FuzzingCoefficients fc, long amount) {
        Set(ref fc, Get(ref fc) + amount);
    }

    /// <summary>
    /// val, num2 and amount are only printed, between two marker lines.
    /// </summary>
    public string MyToString(FuzzingCoefficients fc,uint val,uint num2, long amount) {
        StringBuilder sb = new StringBuilder();
        sb.Append("<Duration/> \n");
        sb.Append(string.Format("xor1 : {0}\n",fc.xor1));
        sb.Append(string.Format("xor2 : {0}\n",fc.xor2));

        sb.Append(string.Format("upperVal1 : {0}\n",upperVal1));
        sb.Append(string.Format("upperVal2 : {0}\n",upperVal2));
        sb.Append(string.Format("upperRand1 : {0}\n",upperRand1));
        sb.Append(string.Format("upperRand2 : {0}\n",upperRand2));
        sb.Append(string.Format("upperChecksum : {0}\n",upperChecksum));

        sb.Append(string.Format("lowerVal1 : {0}\n",lowerVal1));
        sb.Append(string.Format("lowerVal2 : {0}\n",lowerVal2));
        sb.Append(string.Format("lowerRand1 : {0}\n",lowerRand1));
        sb.Append(string.Format("lowerRand2 : {0}\n",lowerRand2));
        sb.Append(string.Format("lowerChecksum : {0}\n",lowerChecksum));

        sb.Append(string.Format("val : {0}\n",val));
        sb.Append(string.Format("num2 : {0}\n", num2));
        sb.Append(string.Format("amount : {0}\n", amount));
        sb.Append("<Duration/>");
        return sb.ToString();
    }

    public long Get(ref FuzzingCoefficients fc) {
        uint upper = 0;
        uint lower = 0;

        bool upperCheck = Util.DecodeUInt(fc.xor1, fc.xor2, upperVal1, upperVal2, upperRand1, upperRand2,upperChecksum, out upper);
        bool lowerCheck = Util.DecodeUInt(fc.xor1, fc.xor2, lowerVal1, lowerVal2, lowerRand1, lowerRand2, lowerChecksum, out lower);
        // The upper half is shifted into the high 32 bits and the lower added unsigned: upper 1
        // and lower 5 give 4294967301.
        long combined = lower + ((long)upper << 32);

        // A failed check on either half re-encodes both halves from the combined value.
        if (!upperCheck || !lowerCheck) {
            Set(ref fc, combined);
        }

        return combined;
    }

    public void Remove(ref FuzzingCoefficients fc, long amount) {
        Set(ref fc, Get(ref fc) - amount);
    }

    public void Set(ref FuzzingCoefficients fc, long amount) {
        // Arithmetic shift keeps the sign: -1 splits into upper and lower both 4294967295, which
        // Get reassembles as -1.
        uint upper = (uint)(amount >> 32);
        uint lower = (uint)amount;
        Util.EncodeUInt(fc.xor1, fc.xor2, ref fc.random, upper, out upperVal1, out upperVal2, out upperRand1, out upperRand2, out upperChecksum);
        Util.EncodeUInt(fc.xor1, fc.xor2, ref fc.random, lower,out lowerVal1, out lowerVal2, out lowerRand1, out lowerRand2, out lowerChecksum);
    }
    

}
