/*
 * Static helpers for a Unity game, in four groups: recovering integers kept as two masked copies
 * plus a checksum and XOR-masked UTF-8 strings, decompressing LZMA and GZIP byte data, tidying
 * GameObject hierarchies, and area-of-effect spell routines. The area routines all work the same
 * way. Each turns an iso position into world coordinates and asks the shared m_world for the units
 * or static objects inside a radius. It walks that list, applies an effect, and calls
 * ReleaseLastList before making any further query. Routines whose names end in _Defender act on
 * non-player entities; the plain ones mostly act on player troops.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using SevenZip.Compression.LZMA;
using System.Security;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json.Linq;
using ICSharpCode.SharpZipLib.GZip;
using BestHTTP.Decompression.Zlib;

public static partial class Util
{
    /// <summary>
    /// Unmasks two stored copies of one int. Each copy is XORed with its own rand/xor pair and
    /// fixed constants. If the copies agree, the result is true and that value. If they differ, the
    /// result is false, and val is read0 when its shifted sum matches the stored checksum,
    /// otherwise read1_.
    /// </summary>
    public static bool DecodeInt(uint xor1, uint xor2, int read1, int read2, int rand1, int rand2, int checksum, out int val)
    {
        int checksum0 = (int)((int)rand1 ^ xor1 ^ 0x34da17a4);
        int checksum1 = (int)((int)rand2 ^ xor2 ^ 0xfeda59ab);

        int read0 = (int)((int)read1 ^ checksum0 ^ 0xabd53754);
        int read1_ = (int)((int)read2 ^ checksum1 ^ 0xff4256ab);

        if (read0 != read1_)
        {
            // Sum of read0 and its right shifts by 8, 16 and 24, with arithmetic shifts for int.
            // For example, 0x01020304 gives 0x01020304 + 0x010203 + 0x0102 + 0x01 = 0x0103060A.
            // Only read0 is checked; read1_ is taken when the check fails.
            int checksumTwo = (read0) + (read0 >> 8) + (read0 >> 16) + (read0 >> 24);
            if (checksumTwo == checksum)
            {
                val = read0;
                return false;
            }
            else
            {
                val = read1_;
                return false;
            }
        }
        val = read0;
        return true;
    }

    /// <summary>
    /// XORs every byte with one fixed key and reads the result as UTF-8. The library GC threshold
    /// is raised to GCLIBTHRESHOLDSUPER for the copy loop and set back to GCLIBTHRESHOLD before the
    /// UTF-8 conversion runs.
    /// </summary>
    public static String DecodeString(byte[] toDecode)
    {
        Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLDSUPER);
        byte[] byteStr = new byte[toDecode.Length];
        for (int i = 0; i < toDecode.Length; i++)
        {
            byteStr[i] = (byte)(toDecode[i] ^ 0xC5);
        }
        Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLD);

        return new string(Encoding.UTF8.GetChars(byteStr));
    }

    /// <summary>
    /// Same process as DecodeString but with a different single-byte XOR key, so data masked for
    /// one cannot be read with the other.
    /// </summary>
    public static String DecodeString2(byte[] toDecode)
    {
        Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLDSUPER);
        byte[] byteStr = new byte[toDecode.Length];
        for (int i = 0; i < toDecode.Length; i++)
        {
            byteStr[i] = (byte)(toDecode[i] ^ 0xB7);
        }
        Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLD);

        return new string(Encoding.UTF8.GetChars(byteStr));
    }

    /// <summary>
    /// Unsigned twin of DecodeInt with the same constants and decision rules. Here the shifts in
    /// the checksum are logical, so the result can differ from DecodeInt for values with the top
    /// bit set.
    /// </summary>
    public static bool DecodeUInt(uint xor1, uint xor2, uint read1, uint read2, uint rand1, uint rand2, uint checksum, out uint val)
    {
        uint checksum0 = rand1 ^ xor1 ^ 0x34da17a4;
        uint checksum1 = rand2 ^ xor2 ^ 0xfeda59ab;

        uint read0 = read1 ^ checksum0 ^ 0xabd53754;
        uint read1_ = read2 ^ checksum1 ^ 0xff4256ab;

        if (read0 != read1_)
        {
            uint checksumTwo = (read0) + (read0 >> 8) + (read0 >> 16) + (read0 >> 24);
            if (checksumTwo == checksum)
            {
                val = read0;
                return false;
            }
            else
            {
                val = read1_;
                return false;
            }
        }
        val = read0;
        return true;
    }

    /// <summary>
    /// Decodes an in-memory LZMA blob laid out as 5 property bytes, then an 8-byte little-endian
    /// uncompressed length, then the compressed stream. For example, length bytes 10 00 00 00 00 00
    /// 00 00 give 16. shouldSleep is passed straight to Decoder.Code. A header shorter than 13
    /// bytes throws.
    /// </summary>
    public static byte[] Decompress(byte[] bytes, bool shouldSleep = false)
    {
        using (MemoryStream localPath = new MemoryStream(bytes))
        {
            localPath.Seek(0, System.IO.SeekOrigin.Begin);

            SevenZip.Compression.LZMA.Decoder decompressor = new SevenZip.Compression.LZMA.Decoder();
            byte[] decoderProperties = new byte[5];
            if (localPath.Read(decoderProperties, 0, 5) != 5)
            {
                throw (new System.Exception("Properties of LZMA file is too short (should be 5 bytes)"));
            }
            long lengthInt64 = 0;
            for (int i = 0; i < 8; i++)
            {
                int v = localPath.ReadByte();
                if (v < 0)
                    throw (new System.Exception("Unable to parse decompressed size"));
                // Each byte is shifted into place least-significant first. It is cast to byte
                // before widening, so the value stays in 0..255.
                lengthInt64 |= ((Int64)(byte)v) << (8 * i);
            }
            decompressor.SetDecoderProperties(decoderProperties);
            // Whatever follows the 13-byte header counts as compressed input. That size is also
            // used as the starting capacity of the output stream, cast to int.
            long compressedSize = localPath.Length - localPath.Position;
            using (MemoryStream decompressedStream = new MemoryStream((int)compressedSize))
            {
                decompressor.Code(localPath, decompressedStream, compressedSize, lengthInt64, null, shouldSleep);
                return decompressedStream.ToArray();
            }
        }
    }

    /// <summary>
    /// File-to-file version of Decompress with the same 13-byte header layout. The output file is
    /// created or truncated before the header is read, so a short input still leaves an empty
    /// output file behind.
    /// </summary>
    public static void DecompressFileLZMA(string inFile, string outFile)
    {
        using (System.IO.FileStream input = new FileStream(inFile, FileMode.Open))
        {
            using (FileStream output = new FileStream(outFile, FileMode.Create))
            {
                SevenZip.Compression.LZMA.Decoder decoder = new SevenZip.Compression.LZMA.Decoder();
                byte[] properties = new byte[5];
                if (input.Read(properties, 0, 5) != 5)
                    throw (new Exception("input .lzma is too short"));
                decoder.SetDecoderProperties(properties);
                long outSize = 0;
                for (int i = 0; i < 8; i++)
                {
                    int v = input.ReadByte();
                    if (v < 0)
                        throw (new Exception("Can't Read 1"));
                    outSize |= ((long)(byte)v) << (8 * i);
                }
                long compressedSize = input.Length - input.Position;
                decoder.Code(input, output, compressedSize, outSize, null, false);
                output.Flush();
            }
        }
    }

    /// <summary>
    /// Inflates a GZIP buffer with SharpZipLib's GZipInputStream and reads the whole stream through
    /// ReadAllBytesFromStream, then closes both streams.
    /// </summary>
    public static byte[] DecompressGZIP(byte[] inBytes)
    {
        MemoryStream ms = new MemoryStream(inBytes);
        ms.Position = 0;

        GZipInputStream inStreamDeco = new GZipInputStream(ms);
        inStreamDeco.Flush();

        byte[] outBytes = ReadAllBytesFromStream(inStreamDeco);
        inStreamDeco.Close();
        ms.Close();
        return outBytes;
    }

    /// <summary>
    /// Inflates GZIP data with the BestHTTP zlib GZipStream, copying 1024-byte blocks into a
    /// growing buffer until Read returns zero.
    /// </summary>
    public static byte[] DecompressGZIP2(byte[] zippedData)
    {
        MemoryStream ms = new MemoryStream(zippedData);
        GZipStream compressedzipStream = new GZipStream(ms, CompressionMode.Decompress);

        MemoryStream outBuffer = new MemoryStream();

        byte[] block = new byte[1024];
        while (true)
        {
            int bytesRead = compressedzipStream.Read(block, 0, block.Length);
            if (bytesRead <= 0)
                break;
            else
                outBuffer.Write(block, 0, bytesRead);
        }
        compressedzipStream.Close();
        return (outBuffer.ToArray());
    }
    /// <summary>
    /// leaveOpen is true so that closing the GZipStream writes the final block and trailer while
    /// the MemoryStream stays readable. Close must come before ToArray, or the output is
    /// incomplete.
    /// </summary>
    public static byte[] CompressGZIP2(byte[] rawData)
    {
        MemoryStream ms = new MemoryStream();
        GZipStream compressedzipStream = new GZipStream(ms, CompressionMode.Compress, true);
        compressedzipStream.Write(rawData, 0, rawData.Length);
        compressedzipStream.Close();
        return ms.ToArray();
    }
    




    /// <summary>
    /// Range test from the attacker's point of view: it uses the centre of the attacker's base
    /// bounds and the attacker's attack radius, and passes them to GridRangeCheck along with the
    /// target.
    /// </summary>
    public static bool DefenderGridRangeCheck(EntityController target, EntityController attacker)
    {
        Vector3 pos = attacker.isobody.GetBaseBounds().center;
        return GridRangeCheck(attacker.GetAttackRadius(), pos, target);
    }

    /// <summary>
    /// Walks children from last to first. DestroyImmediate removes a child from the transform at
    /// once, so counting down keeps the remaining indices valid. Plain Destroy is deferred by
    /// Unity, so those children stay attached until the frame ends.
    /// </summary>
    public static void DestroyChildren(GameObject go, bool immediate = false)
    {
        for (int i = (int)go.transform.childCount - 1; i >= 0; i--)
        {
            if (immediate)
            {
                GameObject.DestroyImmediate(go.transform.GetChild(i).gameObject);
            }
            else
            {
                GameObject.Destroy(go.transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Deactivates every child first, then unparents them all in one DetachChildren call. Children
    /// that are already inactive are left as they are by DisableGameObject.
    /// </summary>
    public static void DetachAndDisableChildren(GameObject go)
    {
        for (int i = (int)go.transform.childCount - 1; i >= 0; i--)
        {
            DisableGameObject(go.transform.GetChild(i).gameObject);
        }
        go.transform.DetachChildren();
    }


    /// <summary>
    /// obj must be a Dictionary&lt;string, object&gt;. Anything else makes the as-cast yield null
    /// and the indexer throw NullReferenceException; a missing key throws KeyNotFoundException.
    /// </summary>
    public static object DictVal(object obj, string key)
    {
        return (obj as Dictionary<string, object>)[key];
    }

    /// <summary>
    /// Null-safe. It only acts when the object is active itself, and then also turns off its
    /// renderer. An object that is already inactive keeps whatever renderer state it had.
    /// </summary>
    public static void DisableGameObject(GameObject go)
    {
        if (go != null)
        {
            if (go.activeSelf)
            {
                go.SetActive(false);
                if (go.renderer != null)
                {
                    go.renderer.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Splits amount evenly across containers and returns what could not be placed. For example, 10
    /// units over 3 containers gives a spread of 3 each and a remainder of 1. Containers whose
    /// value equals GetMaxResource after adding are removed from the caller's list and their
    /// display is refreshed.
    /// </summary>
    private static int Distribute(int amount, TagEnum resource, List<EntityController> containers)
    {
        // Max with 1 keeps the division defined when the list is empty. In that case leftOver is
        // then reset so the whole amount comes back.
        int spreadCount = Mathf.Max(1, containers.Count);
        int spread = amount / spreadCount;
        int leftOver = amount % spreadCount;
        if (containers.Count == 0)
        {
            leftOver = amount;
        }
        List<EntityController> dirty = new List<EntityController>();
        foreach (EntityController ec in containers)
        {
            int space = ec.GetMaxResource(resource);
            int limited = Math.Min(space, spread);
            // Adds the part of the share that exceeds GetMaxResource, plus whatever PSCAdd
            // returns, to the amount handed back to the caller.
            leftOver += spread - limited;
            leftOver += ec.PSCAdd(resource, limited);
            // Full containers are collected here and removed after the loop, because a List cannot
            // be changed while foreach is enumerating it.
            if (space == ec.PSCGet(resource))
            {
                dirty.Add(ec);
            }
        }
        foreach (EntityController ec in dirty)
        {
            containers.Remove(ec);
            ec.UpdateSecondaryDisplay();
        }
        return leftOver;
    }

    /// <summary>
    /// Converts player troops in the area, excluding generals, one by one until amount is reached.
    /// Each converted troop gets an attack-speed reduction and a capped maximum health, and is then
    /// logged and re-registered in the world.
    /// </summary>
    public static bool DoAoeConvert_Defender(float radius, Vector3 targetLocation, TagEnum troopType, int amount, float convertReduction_attackSpeed, float convertReduction_Health)
    {
        bool converted = false;
        // AoE Convert
        Vector3 worldCoords = GetWorldCoordinatesOfPosition(targetLocation);
        List<EntityController> inRange = m_world.GetUnitsInAreaOfType((int)worldCoords.x, (int)worldCoords.y, (int)radius, troopType);
        HashSet<EntityController> convertedTargets = new HashSet<EntityController>();
        List<EntityController> heavyTanks = new List<EntityController>();
        List<EntityController> cavalry = new List<EntityController>(); // preserves order of tanks > cavalry > soldier
        List<EntityController> others = new List<EntityController>(); // preserves order of tanks > cavalry > soldier

        foreach (EntityController t in inRange)
        {
            if (t.HasTag(TagEnum.player_troop) && TroopConfig.GetType(t.entityId) != TagEnum.general)
            {
                if (t.entityId == TagEnum.heavytank) heavyTanks.Add(t);
                else if (t.entityId == TagEnum.cavalry) cavalry.Add(t);
                else others.Add(t);
            }
        }

        // Candidates are added to the set in the order heavy tanks, then cavalry, then others. The
        // conversion loop below takes them in enumeration order and stops at amount.
        foreach (EntityController h in heavyTanks) convertedTargets.Add(h);
        foreach (EntityController c in cavalry) convertedTargets.Add(c);
        foreach (EntityController o in others) convertedTargets.Add(o);

        // All candidates already sit in local collections, so the shared query list can be
        // released before any unit is changed.
        m_world.ReleaseLastList();

        int convertCount = 0;
        List<EntityController> converts = new List<EntityController>();
        foreach (EntityController ec in convertedTargets)
        {
            ec.DoConvert_Defender(convertReduction_attackSpeed);
            converts.Add(ec);
            converted = true;
            ShowBuffEffect(ec, TagEnum.betrayal_debuff);
            float oldHealth = ec.GetHealth();
            // The new maximum is truncated to an int. For example, a maximum of 200 with a
            // reduction of 0.5 gives 100; a unit at 150 health then takes -50 so it ends at 100.
            // Units already at or below the new maximum keep their health.
            float newMaxHealth = (int)(ec.GetMaxHealth() * convertReduction_Health);
            ec.SetMaxHealth((int)newMaxHealth);
            if (oldHealth > newMaxHealth)
            {
                float diff = oldHealth - newMaxHealth;
                ec.UpdateHealth(-diff);
            }
            convertCount++;
            // The count is checked only after a conversion, so an amount of zero or less still
            // converts one unit if any candidate exists.
            if (convertCount >= amount) break;
        }

        // Logging and world updates run in a second pass, after all conversions are done. In that
        // pass each unit is removed from and added back to the same world cell.
        foreach (EntityController c in converts)
        {
            Main.GetInstance().battleMgr.RecordTroopDeath(c); //Log Player Troop Loss
            c.ClearTarget();
            c.RetargetAttackers();
            Main.GetInstance().battleMgr.RecordDefenderCreation(); //Log Player Troop became Defender
            World worldObj = Main.GetInstance().GetWorld();
            Vector3 world = c.isobody.position;
            int worldPosX = worldObj.GamePosToWorldPosX(world);
            int worldPosY = worldObj.GamePosToWorldPosY(world);
            worldObj.RemoveUnit(worldPosX, worldPosY, c);
            worldObj.AddUnit(worldPosX, worldPosY, c);

        }

        return converted;
    }

    /// <summary>
    /// Mirror of DoAoeConvert_Defender for defenders. It converts non-general defenders, heavy
    /// tanks first, then cavalry, then others. It also records a lifetime stat for heavy tanks and
    /// tells the creating factory that the unit is gone.
    /// </summary>
    public static bool DoAoeConvert(float radius, Vector3 targetLocation, TagEnum troopType, int amount, float convertReduction_attackSpeed, float convertReduction_Health)
    {
        bool converted = false;
        // AoE Convert
        Vector3 worldCoords = GetWorldCoordinatesOfPosition(targetLocation);
        List<EntityController> inRange = m_world.GetUnitsInAreaOfType((int)worldCoords.x, (int)worldCoords.y, (int)radius, troopType);
        HashSet<EntityController> convertedTargets = new HashSet<EntityController>();

        List<EntityController> heavyTanks = new List<EntityController>();
        List<EntityController> cavalry = new List<EntityController>(); // preserves order of tanks > cavalry > soldier
        List<EntityController> others = new List<EntityController>(); // preserves order of tanks > cavalry > soldier

        foreach (EntityController t in inRange)
        {
            if (t.HasTag(TagEnum.defender) && TroopConfig.GetType(t.entityId) != TagEnum.general)
            {
                if (t.entityId == TagEnum.defender_heavytank) heavyTanks.Add(t);
                else if (t.entityId == TagEnum.defender_cavalry) cavalry.Add(t);
                else others.Add(t);
            }
        }

        foreach (EntityController h in heavyTanks) convertedTargets.Add(h);
        foreach (EntityController c in cavalry) convertedTargets.Add(c);
        foreach (EntityController o in others) convertedTargets.Add(o);

        m_world.ReleaseLastList();

        int convertCount = 0;
        List<EntityController> converts = new List<EntityController>();
        foreach (EntityController ec in convertedTargets)
        {
            ec.DoConvert(convertReduction_attackSpeed);
            converts.Add(ec);
            converted = true;
            ShowBuffEffect(ec, TagEnum.betrayal_debuff);
            // The tag is checked after DoConvert has run on the unit. The stat is counted once per
            // heavy tank.
            if (ec.HasTag(TagEnum.defender_heavytank))
            {
                QuestMgr.AddLifetimeStat(TagEnum.betrayal_used_on_heavy_tanks, 1);
            }
            float oldHealth = ec.GetHealth();
            float newMaxHealth = (int)(ec.GetMaxHealth() * convertReduction_Health);
            ec.SetMaxHealth((int)newMaxHealth);
            if (oldHealth > newMaxHealth)
            {
                float diff = oldHealth - newMaxHealth;
                ec.UpdateHealth(-diff);
            }
            convertCount++;
            if (convertCount >= amount) break;
        }

        foreach (EntityController c in converts)
        {

            c.ClearTarget();
            c.RetargetAttackers();
            // Factory notification happens only for defenders that have a creating factory. It
            // runs before the defender's death is recorded.
            if (c.GetCreatingFactory() != null) {
                c.GetCreatingFactory().OnDefenderDeath(c);
            }
            Main.GetInstance().battleMgr.RecordDefenderDeath(c); //Log Defender Death
            World worldObj = Main.GetInstance().GetWorld();
            Vector3 world = c.isobody.position;
            int worldPosX = worldObj.GamePosToWorldPosX(world);
            int worldPosY = worldObj.GamePosToWorldPosY(world);
            worldObj.RemoveUnit(worldPosX, worldPosY, c);
            worldObj.AddUnit(worldPosX, worldPosY, c);

        }
        return converted;
    }

    public static void DoAoeDamage_Defender(float amount, float radius, Vector3 isoLocation)
    {
        Vector3 worldCoords = GetWorldCoordinatesOfPosition(isoLocation);
        // Damages player troops only. This list is released after the loop, as in the other area
        // helpers.
        List<EntityController> inRange = m_world.GetUnitsInAreaOfType((int)worldCoords.x, (int)worldCoords.y, (int)radius, TagEnum.NULL);

        foreach (EntityController ec in inRange)
        {
            // A unit is skipped if it carries no_target, and it is affected only if it has the
            // player_troop tag.
            if (!ec.GetTagComponent().HasTag(TagEnum.no_target) &&
                ec.GetTagComponent().HasTag(TagEnum.player_troop))
            {
                ec.UpdateHealth(-amount);
            }
        }
        m_world.ReleaseLastList();
    }

    /// <summary>
    /// Damages every attackable, targetable, non-player entity in range. Units are handled first,
    /// then static objects, with each query's list released before the next query is made. Damage
    /// is credited to playerDoingDamage through ApplyAttackDamage.
    /// </summary>
    public static void DoAoeDamage(TagEnum spellName, float amount, float radius, Vector3 isoLocation, PlayerModel playerDoingDamage)
    {
        Vector3 worldCoords = GetWorldCoordinatesOfPosition(isoLocation);
        List<EntityController> inRange = m_world.GetUnitsInAreaOfType((int)worldCoords.x, (int)worldCoords.y, (int)radius, TagEnum.NULL);

        foreach (EntityController ec in inRange)
        {
            if (ec.CanBeAttacked() && !ec.GetTagComponent().HasTag(TagEnum.no_target) &&
                !ec.GetTagComponent().HasTag(TagEnum.player_troop))
            {
                ec.ApplyAttackDamage(amount, playerDoingDamage);
            }
        }

        m_world.ReleaseLastList();

        List<EntityController> staticObjects = m_world.GetStaticObjectsInAreaofType((int)worldCoords.x, (int)worldCoords.y, (int)radius, TagEnum.NULL);

        foreach (EntityController ec in staticObjects)
        {
            if (ec.CanBeAttacked() && !ec.GetTagComponent().HasTag(TagEnum.no_target) &&
                !ec.GetTagComponent().HasTag(TagEnum.player_troop))
            {
                ec.ApplyAttackDamage(amount, playerDoingDamage);
            }
        }
        m_world.ReleaseLastList();
    }

    /// <summary>
    /// Berserks ground units that are not player troops. A troopType of TagEnum.NULL means any such
    /// unit qualifies; any other value requires that tag. This variant does not touch static
    /// objects.
    /// </summary>
    public static bool DoAoeEmpower_Defender(float radius, Vector3 targetLocation, TagEnum troopType, double duration, float attackSpeedBonus, float damageBonus)
    {
        bool empowered = false;
        Vector3 worldCoords = GetWorldCoordinatesOfPosition(targetLocation);
        List<EntityController> inRange = m_world.GetUnitsInAreaOfType((int)worldCoords.x, (int)worldCoords.y, (int)radius, TagEnum.NULL);
        foreach (EntityController ec in inRange)
        {
            if (!ec.IsAirUnit() && !ec.GetTagComponent().HasTag(TagEnum.player_troop))
            {
                if (troopType != TagEnum.NULL)
                {
                    if (!ec.GetTagComponent().HasTag(troopType))
                    {
                        continue;
                    }
                }
                // SetBerserk takes damageBonus before attackSpeedBonus, which is the reverse of
                // this method's parameter order.
                ec.SetBerserk(true, duration, damageBonus, attackSpeedBonus);
                empowered = true;
            }
        }
        m_world.ReleaseLastList();
        return empowered;
    }

    /// <summary>
    /// Player-troop version. The query is already limited to player_troop, so only the air-unit
    /// check and the optional troopType tag filter remain.
    /// </summary>
    public static bool DoAoeEmpower(float radius, Vector3 targetLocation, TagEnum troopType, double duration, float attackSpeedBonus, float damageBonus)
    {
        bool empowered = false;
        Vector3 worldCoords = GetWorldCoordinatesOfPosition(targetLocation);
        List<EntityController> inRange = m_world.GetUnitsInAreaOfType((int)worldCoords.x, (int)worldCoords.y, (int)radius, TagEnum.player_troop);
        foreach (EntityController ec in inRange)
        {
            if (!ec.IsAirUnit())
            {
                if (troopType != TagEnum.NULL)
                {
                    if (!ec.GetTagComponent().HasTag(troopType))
                    {
                        continue;
                    }
                }
                ec.SetBerserk(true, duration, damageBonus, attackSpeedBonus);
                empowered = true;
            }
        }
        m_world.ReleaseLastList();
        return empowered;
    }

    /// <summary>
    /// Locks down static objects of buildType, but only those tagged disabled_by_blitzkrieg. It
    /// passes true as the second SetLockdown flag, where the other lockdown routines pass false.
    /// </summary>
    public static bool DoAoeHaltDefenderProduction(float radius, Vector3 targetLocation, TagEnum buildType, double duration)
    {
        bool halted = false;
        Vector3 worldCoords = GetWorldCoordinatesOfPosition(targetLocation);
        List<EntityController> inRange = m_world.GetStaticObjectsInAreaofType((int)worldCoords.x, (int)worldCoords.y, (int)radius,
            buildType);
        foreach (EntityController ec in inRange)
        {
            if (ec.HasTag(TagEnum.disabled_by_blitzkrieg))
            {
                ec.SetLockdown(true, true, duration);
                halted = true;
            }
        }
        m_world.ReleaseLastList();
        return halted;
    }

    /// <summary>
    /// Heals non-player entities, units first and then static objects, if they are attackable and
    /// do not carry no_target. The healing amount is passed to UpdateHealth unchanged.
    /// </summary>
    public static void DoAoeHeal_Defender(float amount, float radius, Vector3 targetLocation)
    {
        Vector3 worldCoords = GetWorldCoordinatesOfPosition(targetLocation);
        List<EntityController> list = m_world.GetUnitsInAreaOfType((int)worldCoords.x, (int)worldCoords.y, (int)radius, TagEnum.NULL);
        foreach (EntityController ec in list)
        {
            if (ec.CanBeAttacked() && !ec.GetTagComponent().HasTag(TagEnum.no_target) &&
                !ec.GetTagComponent().HasTag(TagEnum.player_troop))
            {
                ec.UpdateHealth(amount);
            }
        }
        m_world.ReleaseLastList();
        List<EntityController> staticObjects = m_world.GetStaticObjectsInAreaofType((int)worldCoords.x, (int)worldCoords.y, (int)radius, TagEnum.NULL);
        foreach (EntityController ec in staticObjects)
        {
            if (ec.CanBeAttacked() && !ec.GetTagComponent().HasTag(TagEnum.no_target) &&
                !ec.GetTagComponent().HasTag(TagEnum.player_troop))
            {
                ec.UpdateHealth(amount);
            }
        }
        m_world.ReleaseLastList();
    }

    /// <summary>
    /// Heals player troops that are on the ground and attackable; air units are skipped. spellName
    /// is not read here.
    /// </summary>
    public static void DoAoeHeal(TagEnum spellName, float amount, float radius, Vector3 targetLocation)
    {
        Vector3 worldCoords = GetWorldCoordinatesOfPosition(targetLocation);
        List<EntityController> list = m_world.GetUnitsInAreaOfType((int)worldCoords.x, (int)worldCoords.y, (int)radius, TagEnum.player_troop);
        foreach (EntityController ec in list)
        {
            if (!ec.IsAirUnit() && ec.CanBeAttacked())
            {
                ec.UpdateHealth(amount);
            }
        }
        m_world.ReleaseLastList();
    }

    /// <summary>
    /// Makes non-player ground units and non-player static objects invulnerable, with the same
    /// optional troopType filter in both passes. Only the static pass also requires CanBeAttacked
    /// and the absence of no_target.
    /// </summary>
    public static bool DoAoeInvulnerable_Defender(float radius, Vector3 targetLocation, TagEnum troopType, double duration)
    {
        bool affected = false;
        Vector3 worldCoords = GetWorldCoordinatesOfPosition(targetLocation);
        List<EntityController> inRange = m_world.GetUnitsInAreaOfType((int)worldCoords.x, (int)worldCoords.y, (int)radius, TagEnum.NULL);
        foreach (EntityController ec in inRange)
        {
            if (!ec.IsAirUnit() && !ec.GetTagComponent().HasTag(TagEnum.player_troop))
            {
                if (troopType != TagEnum.NULL)
                {
                    if (!ec.GetTagComponent().HasTag(troopType))
                    {
                        continue;
                    }
                }
                ec.SetInvulnerable(true, duration);
                affected = true;
            }
        }
        m_world.ReleaseLastList();
        List<EntityController> staticObjects = m_world.GetStaticObjectsInAreaofType((int)worldCoords.x, (int)worldCoords.y, (int)radius, TagEnum.NULL);
        foreach (EntityController ec in staticObjects)
        {
            if (ec.CanBeAttacked() && !ec.GetTagComponent().HasTag(TagEnum.no_target) &&
                !ec.GetTagComponent().HasTag(TagEnum.player_troop))
            {
                if (troopType != TagEnum.NULL)
                {
                    if (!ec.GetTagComponent().HasTag(troopType))
                    {
                        continue;
                    }
                }
                ec.SetInvulnerable(true, duration);
                affected = true;
            }
        }
        m_world.ReleaseLastList();
        return affected;
    }

    /// <summary>
    /// Player-troop version. Ground troops in range that match troopType, or any ground troop when
    /// troopType is TagEnum.NULL, become invulnerable for duration.
    /// </summary>
    public static bool DoAoeInvulnerable(float radius, Vector3 targetLocation, TagEnum troopType, double duration)
    {
        bool affected = false;
        Vector3 worldCoords = GetWorldCoordinatesOfPosition(targetLocation);
        List<EntityController> inRange = m_world.GetUnitsInAreaOfType((int)worldCoords.x, (int)worldCoords.y, (int)radius, TagEnum.player_troop);
        foreach (EntityController ec in inRange)
        {
            if (!ec.IsAirUnit())
            {
                if (troopType != TagEnum.NULL)
                {
                    if (!ec.GetTagComponent().HasTag(troopType))
                    {
                        continue;
                    }
                }
                ec.SetInvulnerable(true, duration);
                affected = true;
            }
        }
        m_world.ReleaseLastList();
        return affected;
    }

    /// <summary>
    /// Locks down attackable, targetable player troops of buildType. The result is true whenever
    /// the query finds any unit at all.
    /// </summary>
    public static bool DoAoeLockdown_Defender(float radius, Vector3 targetLocation, TagEnum buildType, double duration)
    {
        bool locked = false;
        Vector3 worldCoords = GetWorldCoordinatesOfPosition(targetLocation);
        List<EntityController> inRangeBuildings = m_world.GetUnitsInAreaOfType((int)worldCoords.x, (int)worldCoords.y, (int)radius,
            buildType);
        foreach (EntityController ec in inRangeBuildings)
        {
            // target buildings can not be a no target, but cavalry/tanks can, so this is how we avoid converted cavalry/tanks
            if (ec.CanBeAttacked() && !ec.GetTagComponent().HasTag(TagEnum.no_target) &&
                ec.GetTagComponent().HasTag(TagEnum.player_troop))
            {
                ec.SetLockdown(true, false, duration);
            }
            locked = true;
        }
        m_world.ReleaseLastList();
        return locked;
    }

    /// <summary>
    /// Every static object of buildType in range is locked without further checks. After that,
    /// attackable non-player units of buildType are locked in a second query.
    /// </summary>
    public static bool DoAoeLockdown(float radius, Vector3 targetLocation, TagEnum buildType, double duration)
    {
        bool locked = false;
        Vector3 worldCoords = GetWorldCoordinatesOfPosition(targetLocation);
        List<EntityController> inRangeBuildings = m_world.GetStaticObjectsInAreaofType((int)worldCoords.x, (int)worldCoords.y, (int)radius,
            buildType);
        foreach (EntityController ec in inRangeBuildings)
        {
            ec.SetLockdown(true, false, duration);
            locked = true;
        }
        m_world.ReleaseLastList();
        // Like the defender version, locked is set for every unit found, whether or not it passes
        // the filter. Each list is released before the next query.
        List<EntityController> inRange = m_world.GetUnitsInAreaOfType((int)worldCoords.x, (int)worldCoords.y, (int)radius, buildType);
        foreach (EntityController ec in inRange)
        {
            // target buildings can not be a no target, but cavalry/tanks can, so this is how we avoid converted cavalry/tanks
            if (ec.CanBeAttacked() && !ec.GetTagComponent().HasTag(TagEnum.no_target) &&
                !ec.GetTagComponent().HasTag(TagEnum.player_troop))
            {
                ec.SetLockdown(true, false, duration);
            }
            locked = true;
        }
        m_world.ReleaseLastList();
        return locked;
    }

    /// <summary>
    /// Gives protection to non-player ground units and then to non-player static objects, using the
    /// same troopType rules as DoAoeInvulnerable_Defender. It returns true if at least one entity
    /// received protection.
    /// </summary>
    public static bool DoAoeProtection_Defender(float radius, Vector3 targetLocation, TagEnum troopType, double duration, float protection)
    {
        bool affected = false;
        Vector3 worldCoords = GetWorldCoordinatesOfPosition(targetLocation);
        List<EntityController> inRange = m_world.GetUnitsInAreaOfType((int)worldCoords.x, (int)worldCoords.y, (int)radius, TagEnum.NULL);
        foreach (EntityController ec in inRange)
        {
            if (!ec.IsAirUnit() && !ec.GetTagComponent().HasTag(TagEnum.player_troop))
            {
                if (troopType != TagEnum.NULL)
                {
                    if (!ec.GetTagComponent().HasTag(troopType))
                    {
                        continue;
                    }
                }
                ec.StartProtection(duration, protection);
                affected = true;
            }
        }
        m_world.ReleaseLastList();
        List<EntityController> staticObjects = m_world.GetStaticObjectsInAreaofType((int)worldCoords.x, (int)worldCoords.y, (int)radius, TagEnum.NULL);
        foreach (EntityController ec in staticObjects)
        {
            if (ec.CanBeAttacked() && !ec.GetTagComponent().HasTag(TagEnum.no_target) &&
                !ec.GetTagComponent().HasTag(TagEnum.player_troop))
            {
                if (troopType != TagEnum.NULL)
                {
                    if (!ec.GetTagComponent().HasTag(troopType))
                    {
                        continue;
                    }
                }
                ec.StartProtection(duration, protection);
                affected = true;
            }
        }
        m_world.ReleaseLastList();
        return affected;
    }

    /// <summary>
    /// Player-troop version. Ground troops matching troopType get protection for duration, while
    /// air units are skipped.
    /// </summary>
    public static bool DoAoeProtection(float radius, Vector3 targetLocation, TagEnum troopType, double duration, float protection)
    {
        bool affected = false;
        Vector3 worldCoords = GetWorldCoordinatesOfPosition(targetLocation);
        List<EntityController> inRange = m_world.GetUnitsInAreaOfType((int)worldCoords.x, (int)worldCoords.y, (int)radius, TagEnum.player_troop);
        foreach (EntityController ec in inRange)
        {
            if (!ec.IsAirUnit())
            {
                if (troopType != TagEnum.NULL)
                {
                    if (!ec.GetTagComponent().HasTag(troopType))
                    {
                        continue;
                    }
                }
                ec.StartProtection(duration, protection);
                affected = true;
            }
        }
        m_world.ReleaseLastList();
        return affected;
    }

    /// <summary>
    /// Speeds up non-player ground units in range that match troopType for duration. Static objects
    /// are not queried here.
    /// </summary>
    public static bool DoAoeQuickMarch_Defender(float radius, Vector3 targetLocation, TagEnum troopType, double duration, float speedBonus)
    {
        bool affected = false;
        Vector3 worldCoords = GetWorldCoordinatesOfPosition(targetLocation);
        List<EntityController> inRange = m_world.GetUnitsInAreaOfType((int)worldCoords.x, (int)worldCoords.y, (int)radius, TagEnum.NULL);
        foreach (EntityController ec in inRange)
        {
            if (!ec.IsAirUnit() && !ec.GetTagComponent().HasTag(TagEnum.player_troop))
            {
                if (troopType != TagEnum.NULL)
                {
                    if (!ec.GetTagComponent().HasTag(troopType))
                    {
                        continue;
                    }
                }
                ec.StartQuickMarch(duration, speedBonus);
                affected = true;
            }
        }
        m_world.ReleaseLastList();
        return affected;
    }
}
