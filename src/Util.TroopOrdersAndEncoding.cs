/*
 * Helpers that turn player commands and ability effects into calls on EntityController, run camera
 * and fade tweens through HOTween, and handle text and placement checks. Area orders (quick march,
 * target, rally, preference) gather units either from a world area query or from the shared
 * tagQuery, filter them by air status, range and the player_troop tag, and then order each
 * survivor. The player_troop filter splits most order helpers into pairs: the plain version acts
 * on player troops and the _Defender version acts on the rest. The Encode helpers XOR values with
 * fixed keys and write the result to the log. Placement helpers read the shared world grid and may
 * reuse the static m_buildingsOfType scratch list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using System.Xml.Linq;
using System.Linq;
using Holoville.HOTween;

public static partial class Util
{
    public static bool DoAoeQuickMarch(float radius, Vector3 targetLocation, TagEnum troopType, double duration, float speedBonus)
    {
        // Returns true when at least one unit started a quick march. Returns false when the area
        // had no eligible ground troops.
        bool ret = false;
        // The world query takes integers, so the converted centre and the radius are truncated.
        // For example, 12.9 becomes 12.
        Vector3 weTarget = GetWorldCoordinatesOfPosition(targetLocation);
        // The list is borrowed from the world and only valid until ReleaseLastList, so it is walked
        // fully here and no reference to it is kept.
        List<EntityController> areaHits = m_world.GetUnitsInAreaOfType((int)weTarget.x, (int)weTarget.y, (int)radius, TagEnum.player_troop);
        foreach (var itr in areaHits)
        {
            if (itr.IsAirUnit())
            {
                continue;
            }
            Tag troopTag = itr.GetTagComponent();
            //don't include civilians or barbarians
            if (!troopTag.HasTag(TagEnum.player_troop))
            {
                continue;
            }
            // Passing TagEnum.NULL as troopType turns off the type filter, so every ground player
            // troop in the area qualifies.
            if (troopType != TagEnum.NULL && !troopTag.HasTag(troopType))
            {
                continue;
            }
            itr.StartQuickMarch(duration, speedBonus);
            ret = true;
        }
        m_world.ReleaseLastList();
        return ret;
    }

    public static void DoAuraEmpower(EntityController target, double duration, float attackSpeedBonus, float damageBonus)
    {
        // SetBerserk takes the damage bonus before the attack-speed bonus, which is the reverse of
        // this method's own parameter order.
        target.SetBerserk(true, duration, damageBonus, attackSpeedBonus);
    }

    public static void DoAuraHeal(float amount, EntityController target)
    {
        // The amount goes straight to UpdateHealth unchanged.
        target.UpdateHealth(amount);
    }

    public static void DoAuraInvulnerable(EntityController target, double duration)
    {
        target.SetInvulnerable(true, duration);
    }

    public static void DoAuraQuickMarch(EntityController target, double duration, float speedBonus)
    {
        target.StartQuickMarch(duration, speedBonus);
    }

    public static void DoDiagnostics(string prefix, Action fn)
    {
        // If fn throws, the stopwatch is never stopped and nothing is logged.
        System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
        stopwatch.Start();
        fn();
        stopwatch.Stop();
        Debug.Log(prefix + ": " + stopwatch.Elapsed);
    }

    public static void DoDirectMove(EntityController thingToMove, Vector3 newPosition, HashSet<EntityController> expandedSelection = null)
    {
        // An odd-width footprint goes through ClampV3 with step 1. An even width is floored and
        // shifted by half a cell. For example, (3.7, 2.2, 0) becomes (3.5, 2.5, 0).
        if (Mathf.Round(thingToMove.isobody.box.x) % 2 == 1)
        {
            thingToMove.isobody.position = ClampV3(newPosition, 1);
        }
        else
        {
            thingToMove.isobody.position = FloorV3(newPosition) + new Vector3(0.5f, 0.5f, 0);
        }

        // The footprint colour only shows whether the new spot is legal. The move itself has
        // already happened whatever the result. Passing expandedSelection lets
        // BuildingPlacementAllowed judge the spot against the rest of a multi-selection.
        if (!BuildingPlacementAllowed(thingToMove, expandedSelection))
        {
            thingToMove.display.SetFootprintColor(Color.red);
        }
        else
        {
            thingToMove.display.SetFootprintColor(Color.green);
        }

        thingToMove.display.OnMoveStart();
    }

    // Does a zoom in on the main camera and invokes OnComplete when done
    public static void DoEnterWorldZoomIn(Action OnComplete)
    {
        // The camera first snaps out to size 1000 and then tweens in to 800. The tween length is
        // 0.8 multiplied by Time.timeScale, and OnComplete may be null.
        Camera.main.orthographicSize = 1000f;
        float zoomInTo = 800f;

        HOTween.To(
            Camera.main,
            0.8f * Time.timeScale,
            new TweenParms().Prop("orthographicSize", zoomInTo).OnComplete(delegate()
            {
                if (OnComplete != null)
                {
                    OnComplete();
                }
            })
        );
    }

    public static bool DoesTroopHaveClearPath(EntityController troop, EntityController target)
    {
        // Samples are taken every quarter of a cell along the line from the troop to the edge
        // point of the target's bounds.
        const float SAMPLE_DISTANCE = 0.25f;

        Vector3 troopPos = troop.isobody.position;
        Vector3 victimSide = SquareIntersectForBattle(troopPos, target.GetBounds(), 0.1f, 0f);
        LineHelper lh = LineHelper.GetOne(troopPos, victimSide, SAMPLE_DISTANCE);
        // The first sample is drawn before the loop and is never passed to the grid test. Only the
        // later samples can block the path.
        Vector3 sample = lh.Next();
        while (!lh.Done())
        {
            if (!IsOpenOrPartialBlockedGridSquare(lh.Next()))
            {
                // The LineHelper comes from a pool, so it is handed back on both the blocked exit
                // and the clear exit.
                LineHelper.PutOneBack(lh);
                return false;
            }
        }
        LineHelper.PutOneBack(lh);

        return true;
    }

    // Does a zoom out on the main camera and invokes OnComplete when done
    public static void DoLeaveWorldZoomOut(Action OnComplete)
    {
        // The zoom-out target is relative: the current size plus 200. A camera at 800 tweens to
        // 1000 over 0.8 multiplied by Time.timeScale.
        float zoomOutFrom = Camera.main.orthographicSize;
        float zoomOutTo = zoomOutFrom + 200f;
        Camera.main.orthographicSize = zoomOutFrom;

        HOTween.To(
            Camera.main,
            0.8f * Time.timeScale,
            new TweenParms().Prop("orthographicSize", zoomOutTo).OnComplete(delegate()
            {
                if (OnComplete != null)
                {
                    OnComplete();
                }
            })
        );
    }

    // Forces-moves troops to the target location
    private static void DoRallyToLocation(List<EntityController> hits, Vector3 targetLocation)
    {
        // Each troop gets its own RallyToLocation call to the same point. An empty list does
        // nothing.
        foreach (EntityController troop in hits)
        {
            troop.RallyToLocation(targetLocation);
        }
    }

    // Forces-attack troops to the target
    private static IEnumerator DoRallyToTarget(List<EntityController> hits, EntityController target)
    {
        // All the targets are set on the first step of the enumerator, which then ends. Unity's
        // StartCoroutine runs a coroutine up to its first yield at once, so these orders take
        // effect during the calling frame.
        foreach (EntityController troop in hits)
        {
            troop.SetAttackTarget(target);
        }

        yield break;
    }

    // Operates like DoSetTroopsPeference but for troops without the player_troop tag
    public static bool DoSetTroopsPeference_Defender(Vector3 targetLocation, TagEnum pref, float range)
    {
        // This mirrors DoSetTroopsPeference with the tag test inverted. Only can_rally units
        // without player_troop that pass RangeCheck get the preference. The result is true only if
        // at least one unit was changed.
        IList<EntityController> rallyTroops = Main.GetInstance().tagQuery.Get(TagEnum.can_rally);
        if (rallyTroops.Count < 1)
        {
            return false;
        }

        int rallyCount = 0;
        foreach (EntityController troop in rallyTroops)
        {
            if (!RangeCheck(range, targetLocation, troop))
            {
                continue;
            }
            if (troop.GetTagComponent().HasTag(TagEnum.player_troop))
            {
                continue;
            }

            troop.AttackType(pref);

            ++rallyCount;
        }

        return (rallyCount > 0);
    }

    // Does a battlesquare location check. Units in range of the targetLocation will set their peference to the desired provided TagEnum
    public static bool DoSetTroopsPeference(Vector3 targetLocation, TagEnum pref, float range)
    {
        // Candidates come from every can_rally unit, not from a world area query. Units pass only
        // if they are in range and carry player_troop. An empty query returns false early.
        IList<EntityController> rallyTroops = Main.GetInstance().tagQuery.Get(TagEnum.can_rally);
        if (rallyTroops.Count < 1)
        {
            return false;
        }

        int rallyCount = 0;
        foreach (EntityController troop in rallyTroops)
        {
            if (!RangeCheck(range, targetLocation, troop))
            {
                continue;
            }
            if (!troop.GetTagComponent().HasTag(TagEnum.player_troop))
            {
                continue;
            }

            troop.AttackType(pref);

            ++rallyCount;
        }

        return (rallyCount > 0);
    }

    // Operates similar to DoSetTroopsTarget, but with troops without the player_troop tag
    public static bool DoSetTroopsTarget_Defender(EntityController victim, float range, TagEnum troopTag)
    {
        // Candidates are the non-air units of troopTag that pass AttackerRangeCheck against the
        // victim and lack player_troop. They are collected and handed to DoRallyToTarget.
        bool ret = false;
        IList<EntityController> allAttackers = Main.GetInstance().tagQuery.Get(troopTag);
        if (allAttackers.Count < 1)
        {
            return ret;
        }

        int attackCount = 0;
        List<EntityController> hits = new List<EntityController>();

        foreach (EntityController itr in allAttackers)
        {
            if (itr.IsAirUnit())
            {
                continue;
            }
            if (!AttackerRangeCheck(victim, itr, range))
            {
                continue;
            }
            //don't include civilians or barbarians
            if (itr.GetTagComponent().HasTag(TagEnum.player_troop))
            {
                continue;
            }

            hits.Add(itr);
            attackCount++;
            ret = true;
        }

        // Once at least one unit of troopTag exists, the victim blips even if no unit qualified.
        victim.display.Blip();

        //do the rally now
        Main.GetInstance().battleCoroutines.StartCoroutine(DoRallyToTarget(hits, victim));

        return ret;
    }

    // From the query of the provided entity tag, force-sets all player troops if they pass the range check.
    public static bool DoSetTroopsTarget(EntityController victim, float range, TagEnum troopTag)
    {
        // Qualifying units are non-air, within range of the victim and tagged player_troop. Each
        // one has its target cleared and then set to the victim straight away.
        bool ret = false;
        IList<EntityController> allAttackers = Main.GetInstance().tagQuery.Get(troopTag);
        if (allAttackers.Count < 1)
        {
            return ret;
        }

        int attackCount = 0;
        List<EntityController> hits = new List<EntityController>();

        foreach (EntityController itr in allAttackers)
        {
            if (itr.IsAirUnit())
            {
                continue;
            }
            if (!AttackerRangeCheck(victim, itr, range))
            {
                continue;
            }
            //don't include civilians or barbarians
            if (!itr.GetTagComponent().HasTag(TagEnum.player_troop))
            {
                continue;
            }

            itr.ClearTarget();
            itr.SetAttackTarget(victim);
            attackCount++;
            ret = true;
        }

        // The blip happens for any victim that reaches this point, whether or not a troop was
        // ordered.
        victim.display.Blip();

        //do the rally now
        Main.GetInstance().battleCoroutines.StartCoroutine(DoRallyToTarget(hits, victim));

        return ret;
    }

    // Operates like DoSetTroopsTarget, but with troops without the player_troop tag
    public static bool DoSetTroopsTarget_Defender(Vector3 targetLocation, float range, TagEnum troopTag)
    {
        // A unit is kept only when it is in range and is either an air unit or lacks player_troop.
        // That is the complement of the noBarbs test among in-range units.
        bool ret = false;
        IList<EntityController> allAttackers = Main.GetInstance().tagQuery.Get(troopTag);
        if (allAttackers.Count < 1)
        {
            return ret;
        }

        int attackCount = 0;
        List<EntityController> hits = new List<EntityController>();

        foreach (EntityController itr in allAttackers)
        {
            bool inRange = RangeCheck(range, targetLocation, itr);


            //don't include civilians or barbarians
            bool noBarbs = !itr.IsAirUnit() && itr.GetTagComponent().HasTag(TagEnum.player_troop);

            // For example, an in-range ground player troop has noBarbs true and is skipped. An
            // in-range air unit has noBarbs false and is kept.
            if (!(inRange && !noBarbs))
            {
                continue;
            }

            hits.Add(itr);
            attackCount++;
            ret = true;
        }

        DoRallyToLocation(hits, targetLocation);
        return ret;
    }

    // From the query of the provided entity tag, rallies all player troops to the location if they pass the range check.
    public static bool DoSetTroopsTarget(Vector3 targetLocation, float range, TagEnum troopTag)
    {
        // Units are kept only when RangeCheck passes and they are ground units with player_troop.
        // They are then rallied to the location instead of given an attack target.
        bool ret = false;
        IList<EntityController> allAttackers = Main.GetInstance().tagQuery.Get(troopTag);
        if (allAttackers.Count < 1)
        {
            return ret;
        }

        int attackCount = 0;
        List<EntityController> hits = new List<EntityController>();

        foreach (EntityController itr in allAttackers)
        {
            bool inRange = RangeCheck(range, targetLocation, itr);
            //don't include civilians or barbarians
            bool noBarbs = !itr.IsAirUnit() && itr.GetTagComponent().HasTag(TagEnum.player_troop);

            if (!(inRange && noBarbs))
            {
                continue;
            }

            hits.Add(itr);
            attackCount++;
            ret = true;
        }

        DoRallyToLocation(hits, targetLocation);
        return ret;
    }

    // Hasty/hack-solution to give Volley troops to target air units. Since we can't "attack" air units, we have to manually fire to them. Eyesore, obviously, is the issue.
    public static bool DoVolleyTarget(EntityController victim, float range, TagEnum troopTag)
    {
        // There is no air or tag filter here. Every unit of troopTag within AttackerRangeCheck
        // range shoots at the victim directly instead of having it set as an attack target.
        bool ret = false;
        IList<EntityController> allAttackers = Main.GetInstance().tagQuery.Get(troopTag);
        if (allAttackers.Count < 1)
        {
            return ret;
        }

        int attackCount = 0;

        foreach (EntityController itr in allAttackers)
        {
            if (!AttackerRangeCheck(victim, itr, range))
            {
                continue;
            }

            itr.ShootAtTarget(victim);
            attackCount++;
            ret = true;
        }

        //do the rally notif now
        victim.display.Blip();

        return ret;
    }

    public static float DpiFactor()
    {
        // Unity reports Screen.dpi as 0 when the density is unknown, and 264 is used in that case,
        // which gives a factor of 1. A 528-dpi screen gives 0.5, and a 132-dpi screen gives 2.
        float dpi = (Screen.dpi != 0 ? Screen.dpi : 264);
        return 264f / dpi;
    }

    //for debugging air unit line of sight
    public static void DrawAirUnitVsTarget(EntityController air_unit, EntityController target, Vector3 direction_old, float length_vectors = 500, float length_position = 50f)
    {
        // Everything is converted to screen space before drawing, so the lines appear in the Scene
        // view on screen axes rather than iso axes.
        Vector3 posWorld = air_unit.isobody.position;
        Vector3 posScreen = IsoTransform.iso2Screen(posWorld);

        Vector3 dirActual = IsoTransform.iso2Screen(target.isobody.position) - posScreen; //aka, direction to target

        //a
        direction_old = IsoTransform.iso2Screen(direction_old); //how far we plan to move given direction at this time, with vertical normalized

        //b
        Debug.DrawLine(posScreen, posScreen + (dirActual) * length_vectors, Color.magenta);
        // The magenta line is the real direction to the target and the cyan line is the passed-in
        // direction. Both are scaled by length_vectors, so they can be compared by angle.
        Debug.DrawLine(posScreen, posScreen + (direction_old) * length_vectors, Color.cyan);

        //c
        Vector3 horiz_component = Vector3.right * length_position;
        Vector3 vert_component = Vector3.up * length_position;

        Vector3 targetWorld = target.isobody.position;
        Vector3 targetScreen = IsoTransform.iso2Screen(targetWorld);

        // These four lines draw a yellow square centred on the target, with half-side
        // length_position.
        Debug.DrawLine(targetScreen - horiz_component + vert_component, targetScreen + horiz_component + vert_component, Color.yellow);
        Debug.DrawLine(targetScreen - horiz_component - vert_component, targetScreen + horiz_component - vert_component, Color.yellow);
        Debug.DrawLine(targetScreen - horiz_component + vert_component, targetScreen - horiz_component - vert_component, Color.yellow);
        Debug.DrawLine(targetScreen + horiz_component + vert_component, targetScreen + horiz_component - vert_component, Color.yellow);
    }

    public static bool EmojiCheck(string text)
    {
        // Returns false as soon as one high/low surrogate pair is found. Empty text returns true,
        // and null text throws when Length is read.
        for (int i = 0; i < text.Length; i++)
        {
            var c = text[i];
            if (char.IsHighSurrogate(c) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
            {
                return false;
            }
        }
        return true;
    }

    public static string EmojiFilter(string text)
    {
        string newText = string.Empty;

        for (int i = 0; i < text.Length; i++)
        {
            var c = text[i];
            // A valid surrogate pair becomes a single asterisk, and the index skips its low half.
            // Lone surrogates fall through and are copied unchanged. For example, "a", an emoji,
            // then "b" gives "a*b".
            if (char.IsHighSurrogate(c) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
            {
                newText += "*";
                i++;
            }
            else
            {
                newText += c;
            }
        }
        return newText;
    }

    public static void EnableGameObject(GameObject go)
    {
        // Stopping early on activeSelf means an already active object keeps whatever renderer
        // state it has.
        if (go == null || go.activeSelf)
        {
            return;
        }
        go.SetActive(true);
        // The renderer is switched on as well, because reactivating the object does not turn on a
        // renderer that was disabled on its own.
        if (go.renderer != null)
        {
            go.renderer.enabled = true;
        }
    }

    public static void EncodeByteArray(byte[] toEncode)
    {
        string encoded = string.Empty;
        for (int i = 0; i < toEncode.Length; ++i)
        {
            // Each byte is XORed with the fixed key and written in decimal. The XOR of two bytes
            // stays within 0 to 255. Every entry, including the last, is followed by ", ".
            encoded += (toEncode[i] ^ 227).ToString() + ", ";
        }
        Debug.Log(encoded);
    }

    public static void EncodeInt(uint xor1, uint xor2, ref int random, int valToEncode, out int encoded1, out int encoded2, out int rand1, out int rand2, out int checksum)
    {
        // The caller's counter moves on by two, and the squares of its two values are the masks.
        // For example, random 3 gives r1 9 and r2 16 and leaves random at 5. The product wraps
        // silently in C#'s default unchecked context.
        int r1 = random*random;
        ++random;
        int r2 = random*random;
        ++random;
        // XORing an int with a uint widens the result to long, and the cast keeps the low 32 bits.
        // Because XOR undoes itself, XORing an output again with the same mask and constant gives
        // back the input.
        rand1 = (int)(r1 ^ xor1 ^ 886708132);
        rand2 = (int)(r2 ^ xor2 ^ 4275722667);
        encoded1 = (int)(valToEncode ^ r1 ^ 2882877268);
        encoded2 = (int)(valToEncode ^ r2 ^ 4282537643);
        // The checksum adds the value to its 8-, 16- and 24-bit right shifts. For example, 300
        // gives 300 + 1 + 0 + 0 = 301. With int, the shifts are arithmetic, so negative values
        // keep their sign bits.
        checksum = valToEncode + (valToEncode >> 8) + (valToEncode >> 16) + (valToEncode >> 24);
    }

    public static void EncodeString(string toEncode)
    {
        // The GC threshold is switched to GCLIBTHRESHOLDSUPER while the string is built and set to
        // GCLIBTHRESHOLD afterwards. An exception in between would leave it at the first setting.
        Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLDSUPER);

        string encoded = string.Empty;
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(toEncode);
        for (int i = 0; i < bytes.Length; ++i)
        {
            // Each UTF-8 byte, not each char, is XORed, so a character outside ASCII produces
            // several entries.
            encoded += ((byte)(bytes[i] ^ 197)).ToString() + ", ";
        }
        Debug.Log(encoded);

        Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLD);
    }

    public static void EncodeString2(string toEncode)
    {
        Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLDSUPER);

        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(toEncode);
        for (int i = 0; i < bytes.Length; ++i)
        {
            // The XOR is applied in place to the fresh byte array from GetBytes, and the array is
            // then logged as Base64 instead of a decimal list.
            bytes[i] = (byte)(bytes[i] ^ 197);
        }
        Debug.Log(System.Convert.ToBase64String(bytes));

        Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLD);
    }

    public static void EncodeString3(string toEncode)
    {
        Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLDSUPER);

        string encoded = string.Empty;
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(toEncode);
        for (int i = 0; i < bytes.Length; ++i)
        {
            // This uses a different key byte from EncodeString and EncodeString2, and it logs the
            // same XORed bytes in both decimal and Base64 form.
            bytes[i] = (byte)(bytes[i] ^ 183);
            encoded += bytes[i].ToString() + ", ";
        }
        Debug.Log(encoded);
        Debug.Log(System.Convert.ToBase64String(bytes));

        Main.SetLibGCThreshold(GlobalVars.GCLIBTHRESHOLD);
    }

    public static void EncodeUInt(uint xor1, uint xor2, ref int random, uint valToEncode, out uint encoded1, out uint encoded2, out uint rand1, out uint rand2, out uint checksum)
    {
        // Same scheme as EncodeInt. The square is computed in int and then reinterpreted as uint,
        // so the masks match EncodeInt for the same counter.
        uint r1 = (uint)(random * random);
        ++random;
        uint r2 = (uint)(random * random);
        ++random;
        rand1 = (r1 ^ xor1 ^ 886708132);
        rand2 = (r2 ^ xor2 ^ 4275722667);
        encoded1 = (valToEncode ^ r1 ^ 2882877268);
        encoded2 = (valToEncode ^ r2 ^ 4282537643);
        // With uint, the right shifts fill with zeros, so the checksum differs from EncodeInt's
        // for values with the top bit set.
        checksum = valToEncode + (valToEncode >> 8) + (valToEncode >> 16) + (valToEncode >> 24);
    }

    //internal function to check for some common Subdirectory path discrepancies
    public static string EnsureSubdirFormat(string subdir)
    {
        // Example: "\\data\\maps" becomes "/data/maps", then "/data/maps/", then "data/maps/". The
        // trailing slash is added before the leading one is removed, so "" and "/" both end up as
        // "". Null input throws.
        subdir = subdir.Replace('\\', '/');
        if (!subdir.EndsWith("/"))
        {
            subdir += '/';
        }
        if (subdir.StartsWith("/"))
        {
            subdir = subdir.Remove(0, 1);
        }
        // This only catches the input "//", which has become "/" after the leading slash was
        // removed.
        if (subdir.Equals("/"))
        {
            subdir = string.Empty;
        }
        return subdir;
    }

    public static Vector3 EntityClamp(EntityController ec, Vector3 src)
    {
        Vector3 ret = Vector3.zero;

        // Uses the same odd/even footprint rule as DoDirectMove, but reads the size from
        // GetFootprintSize instead of the isobody box.
        if (Mathf.Round((float)ec.GetFootprintSize()) % 2f == 1f)
        {
            return Util.ClampV3(src, 1);
        }
        else
        {
            return Util.FloorV3(src) + new Vector3(0.5f, 0.5f, 0f);
        }
    }

    //http://stackoverflow.com/questions/2190728/how-to-escape-quotes-and-backslashes-in-json-deserializer/10019549#10019549
    public static string EscapeStringValue(string value)
    {
        // Control characters become a single space each. Double quotes and forward slashes get a
        // backslash in front. A lone backslash is doubled. For example, "x" in quotes becomes
        // \"x\".
        if (value == null)
        {
            return null;
        }

        StringBuilder b = new StringBuilder(value.Length);
        bool precedingSlashWasEscaped = false;

        foreach (char c in value)
        {
            switch (c)
            {
                case '\0':
                case '\a':
                case '\b':
                case '\t':
                case '\n':
                case '\v':
                case '\f':
                case '\r':
                    b.Append(" ");
                    precedingSlashWasEscaped = false;
                    continue;
            }

            switch (c)
            {
                case '"':
                case '/':
                    // The flag is true only when the previous character was a backslash. In that
                    // case no extra backslash is added before this quote or slash.
                    if (!precedingSlashWasEscaped)
                        b.Append('\\');

                    b.Append(c);
                    precedingSlashWasEscaped = false;
                    break;

                case '\\':
                    // Escape a single unescaped backslash.
                    if (!precedingSlashWasEscaped)
                        b.Append('\\');

                    b.Append(c);
                    precedingSlashWasEscaped = true;    // It was escaped, so this MIGHT be the duplicate slash from a run on backslashed
                    break;

                default:
                    b.Append(c);
                    precedingSlashWasEscaped = false;

                    break;
            }
        }

        return b.ToString();
    }

    public static bool EvaluateRequirement(PlayerModel pm, BXmlNode requirement)
    {
        // Whatever the type value is, it does not change the result. Every requirement is settled
        // by the stat comparison below.
        string type = XmlString(requirement, "type", null);
        if (type != null)
        {
            switch (type)
            {
                case "INVENTORY":
                default:
                    break;
            }
        }

        // A missing name looks up TagEnum.NULL, and a missing amount becomes 0. For example, a
        // total stat of 5 against amount 3 passes, and against amount 6 it fails.
        return (pm.GetTotalStat(XmlTagEnum(requirement, "name", TagEnum.NULL)) >= XmlInt(requirement, "amount", 0));
    }

    public static RequirementsResult EvaluateRequirements(PlayerModel pm, BXmlNode requirements)
    {
        RequirementsResult rr = new RequirementsResult();

        // Every child named requirement goes into exactly one of the two lists, in document order.
        // An empty node gives two empty lists.
        foreach (BXmlNode node in requirements.FindChildren("requirement"))
        {
            bool success = EvaluateRequirement(pm, node);
            if (success)
            {
                rr.successes.Add(node);
            }
            else
            {
                rr.failures.Add(node);
            }
        }

        return rr;
    }

    // Checks if adjacent grid cells contain specified Grid Code
    public static bool ExistsAdjacentCellWithGridCode(int x, int y, World.GridCode gridCode, bool checkDiagonals = false)
    {
        // A cell outside the grid returns false at once. Each neighbour check also tests its own
        // bounds, so edge cells never read outside the grid. The four orthogonal neighbours are
        // checked first, and the diagonals are checked only when asked for.
        int worldX = Main.GetInstance().GetWorld().Width;
        int worldY = Main.GetInstance().GetWorld().Height;
        if (x >= worldX || x < 0 || y >= worldY || y < 0)
        {
            return false;
        }

        if (x + 1 < worldX && World.CheckCodeBit(m_world.GetCodes(x + 1, y), gridCode))
        {
            return true;
        }
        if (x - 1 >= 0 && World.CheckCodeBit(m_world.GetCodes(x - 1, y), gridCode))
        {
            return true;
        }
        if (y + 1 < worldY && World.CheckCodeBit(m_world.GetCodes(x, y + 1), gridCode))
        {
            return true;
        }
        if (y - 1 >= 0 && World.CheckCodeBit(m_world.GetCodes(x, y - 1), gridCode))
        {
            return true;
        }

        if (!checkDiagonals)
        {
            return false;
        }

        //Diagonal Checks:
        if (x + 1 < worldX && y + 1 < worldY && World.CheckCodeBit(m_world.GetCodes(x + 1, y + 1), gridCode))
        {
            return true;
        }
        if (x + 1 < worldX && y - 1 >= 0 && World.CheckCodeBit(m_world.GetCodes(x + 1, y - 1), gridCode))
        {
            return true;
        }
        if (x - 1 >= 0 && y + 1 < worldY && World.CheckCodeBit(m_world.GetCodes(x - 1, y + 1), gridCode))
        {
            return true;
        }
        if (x - 1 >= 0 && y - 1 >= 0 && World.CheckCodeBit(m_world.GetCodes(x - 1, y - 1), gridCode))
        {
            return true;
        }

        return false;
    }

    public static bool ExpansionBonusObjectPlacementAllowed(EntityController bonusObj)
    {
        Tag bonusTag = bonusObj.GetTagComponent();
        // Objects tagged place_anywhere skip every test below and reach the final return true.
        if (bonusTag != null && bonusTag.HasTag(TagEnum.place_anywhere))
        {
        }
        else if (IsInPlayableArea(bonusObj.isobody.box.x / 2f - 0.5f, bonusObj.isobody.position))
        {
            //get all buildings we touch
            List<EntityController> bldgsTmp = m_world.GetBuildsInEntityOfType(bonusObj, TagEnum.NULL);
            // The world list is only valid until ReleaseLastList, so its contents are copied into
            // the shared static scratch list first. That scratch list is overwritten on every
            // call.
            m_buildingsOfType.Clear();
            m_buildingsOfType.AddRange(bldgsTmp);
            m_world.ReleaseLastList();

            //if we touch an untagged building or a path blocker, return false. Expansions are skipped.
            foreach (EntityController itr in m_buildingsOfType)
            {
                // The object itself and inactive buildings are ignored, and expansion-tagged
                // buildings are skipped next.
                if (bonusObj != itr && itr.gameObject.activeSelf)
                {
                    Tag itrTag = itr.GetTagComponent();
                    if (itrTag != null && itrTag.HasTag(TagEnum.expansion)) continue;
                    // Because && binds tighter than ||, this reads as: an untagged building, or a
                    // path blocker. The path-blocker case is excused only for a wall/road pair in
                    // either order, and only when the bonus object has a tag.
                    if (itrTag == null ||
                         itrTag.HasTag(TagEnum.path_blocker)
                            &&
                            (bonusTag == null || (!itrTag.HasTag(TagEnum.wall) || !bonusTag.HasTag(TagEnum.road)) && (!itrTag.HasTag(TagEnum.road) || !bonusTag.HasTag(TagEnum.wall)))
                        )
                    {
                        return false;
                    }
                }
            }
        }
        else
        {
            return false;
        }

        return true;
    }

    public static void FadeIn(tk2dSprite spr, float time, System.Action OnComplete)
    {
        // Any tween already running on the sprite is killed, so two fades don't fight over its
        // colour.
        HOTween.Kill(spr);

        Color c = spr.color;
        c.a = 0;
        spr.color = c;

        // Only alpha changes. The tween goes from fully clear to opaque in the sprite's current
        // RGB.
        c.a = 1;
        HOTween.To(spr, time, new TweenParms().Prop("color", c).OnComplete(
            delegate()
            {
                if (OnComplete != null)
                {
                    OnComplete();
                }
            }
        ));
    }

    public static void FadeIn(tk2dSprite spr, float time)
    {
        // An empty callback is passed, so the null check in the full overload never matters here.
        FadeIn(spr, time, delegate() { });
    }

    public static void FadeIn(UIPanel widget, float time)
    {
        // The alpha is reset to 0 before the old tweens are killed, so the fade always restarts
        // from fully clear.
        widget.alpha = 0;

        HOTween.Kill(widget);
        HOTween.To(widget, time, new TweenParms().Prop("alpha", 1)); //don't need to check for timeScale, since these are used on menus
    }

    public static void FadeIn(UIWidget widget, float time)
    {
        // This uses the same restart-from-clear pattern as the UIPanel overload, applied to a
        // single widget's alpha.
        widget.alpha = 0;

        HOTween.Kill(widget);
        HOTween.To(widget, time, new TweenParms().Prop("alpha", 1)); //don't need to check for timeScale, since these are used on menus
    }

    public static void FadeIn(GameObject go, float time)
    {
        // The GameObject form hands an empty completion callback to the three-argument overload.
        FadeIn(go, time, delegate() { });
    }
}
