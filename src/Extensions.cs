/*
 * Static helpers used across the UI code. Reflection reads and writes non-public instance fields.
 * NGUI sprites, textures and labels are set up from Main.gameConfig.uiImages entries and
 * UIAssetMgr atlases, and their sizes are derived from atlas aspect ratios or style components.
 * The active or inactive look is applied through colour or style components. Small string, array,
 * XML and platform-name utilities round it out.
 */
using UnityEngine;
using System;
using System.Text; 
using System.IO;
using System.Xml;
using System.Collections.Generic; 
using System.Reflection;

    public static class Extensions
    {
        /// <summary>
        /// write object field
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="fieldname"></param>
        /// <param name="value"></param>
        public static void SetPrivateField(this object instance, string fieldname, object value)
        {
            // GetField with these flags finds only instance fields that are not public; a missing
            // name leaves fi null, so the next line throws.
            BindingFlags flag = BindingFlags.Instance | BindingFlags.NonPublic;
            Type t = instance.GetType();
            var fi = t.GetField(fieldname, flag);
            fi.SetValue(instance, value);
        }
        /// <summary>
        /// read object field
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="fieldname"></param>
        /// <returns></returns>
        public static string GetPrivateField(this object instance, string fieldname)
        {
            BindingFlags flag = BindingFlags.Instance | BindingFlags.NonPublic;
            Type t = instance.GetType();
            var fi = t.GetField(fieldname, flag); 
            // Returns the field's ToString; a field holding null throws here.
            return fi.GetValue(instance).ToString() ;
        } 

        private static bool _SetUISpriteNameUsingXmlId(this UISprite sprite, string id, bool squelch = false)
        {
            // The image config supplies both the sprite name and the atlas (its collection); an
            // empty collection falls back to "HUD_Atlas_HD".
            UIImageConfig uiIC = Main.gameConfig.uiImages[id];
            string atlasName = string.Empty;
            
            sprite.spriteName = uiIC.spriteName;

            if (string.IsNullOrEmpty(uiIC.collection))
            {
                atlasName = "HUD_Atlas_HD";
            }
            else
            {
                atlasName = uiIC.collection;
            }
            if (sprite.atlas != null)
            {
                // The atlas is swapped only when its name differs. The old atlas is handed to
                // CacheAtlas, and with memory-managed atlases the old refCount drops and the new
                // one rises, keeping counts paired.
                if (sprite.atlas.name != atlasName)
                {
                    UIAssetMgr.CacheAtlas(sprite.atlas);
                    if (sprite.usesMemoryManagedAtlas)
                    {
                        sprite.atlas.refCount--;
                    }

                    sprite.atlas = UIAssetMgr.LoadAtlas(atlasName);
                    if (sprite.usesMemoryManagedAtlas)
                    {
                        sprite.atlas.refCount++;
                    }
                }
            }
            else
            {
                sprite.atlas = UIAssetMgr.LoadAtlas(atlasName);
                if (sprite.usesMemoryManagedAtlas)
                {
                    sprite.atlas.refCount++;
                }
            }

            // Runs after the atlas and name are set, because SetBasedHeightSize reads the new
            // atlas sprite's size; the method reports success as true and leaves failures to
            // exceptions caught by the public wrapper.
            sprite.SetBasedHeightSize();
            return true;
        }

        public static void SetOriginalSize(this UISprite sp)
        {
            if (sp==null)
            {
                return;
            }
            // Sizes the widget to the sprite's own pixel size in the atlas.
            sp.SetDimensions(sp.GetAtlasSprite().width, sp.GetAtlasSprite().height);
        }
        public static void SetActivityIcon(this UISprite sp, int height)
        {
            // Example: atlas sprite 200x100 and height 50 give ratio 2.0 and width 100; the width
            // is truncated.
            float scaleType = sp.GetAtlasSprite().width / (float)sp.GetAtlasSprite().height;
            int width = (int)(scaleType * height);
            sp.SetDimensions(width, height);
        }

        public static void SetActivityBaseHeight(this UISprite sp, int height)
        {
            // MakePixelPerfect first makes width and height reflect the sprite's native size
            // before the ratio is taken.
            sp.MakePixelPerfect();
            float scaleType = sp.width / (float)sp.height;
            int width = (int)(scaleType * height);
            sp.SetDimensions(width, height);

        }

        public static void SetActivityBaseWidth(this UISprite sp, int width)
        {
            sp.MakePixelPerfect();
            // Same as above, but the width is fixed and the height is derived from it.
            float scaleType = sp.height / (float)sp.width;
            int height = (int)(scaleType * width);
            sp.SetDimensions(width, height);
        }
        public static void SetBasedHeightSize(this UISprite sp)
        {
            UISpriteStyle style = sp.GetComponent<UISpriteStyle>();
            // Does nothing without a UISpriteStyle or with a zero target height.
            if (style == null || style.m_heigh == 0)
            {
                return;
            }

            // The widget's extra size over the atlas sprite is kept as a border. Example: widget
            // 120x60, atlas 100x50 and m_heigh 40 give border 20x10, so the result is 2.0*40+20 =
            // 100 wide and 50 high.
            int boderwidth = sp.width - sp.GetAtlasSprite().width;
            int boderheigh = sp.height - sp.GetAtlasSprite().height;
            float scaleType = sp.GetAtlasSprite().width / (float)sp.GetAtlasSprite().height;
            sp.SetDimensions((int)(scaleType * style.m_heigh) + boderwidth, style.m_heigh + boderheigh);
        }

        public static void SetBasedWidthHeightSize(this UISprite icon , UISprite iconParent)
        {           
            if (iconParent == null)
            {
                return;
            }
            // Free is set first so MakePixelPerfect yields the native size without an aspect lock.
            icon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            icon.MakePixelPerfect();
            float scaleType = icon.width / (float)icon.height;
            // Both branches request 75% of the parent's size; the aspect mode set in each branch
            // decides whether width or height leads, with aspectRatio preserving the icon's shape.
            if (scaleType > 1)
            {
                //宽比高等，图片横着放
                icon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                icon.aspectRatio = scaleType;
                icon.SetDimensions((int)(iconParent.width * 0.75), (int)(iconParent.height * 0.75));
            }           
            else
            {
                //长比宽大，图片竖着放
                icon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                icon.aspectRatio = scaleType;
                icon.SetDimensions((int)(iconParent.width * 0.75), (int)(iconParent.height * 0.75));
            }
            
        }
        public static List<Transform> GetItems(this UIGrid grid)
        {
            List<Transform> items = new List<Transform>();
            Transform t = grid.transform;            
            for (int i = 0; i < t.childCount; i++)
            {
                Transform trans = t.GetChild(i);                
                // Children come back in transform order; inactive ones are kept only when the grid
                // does not hide inactive children.
                if (NGUITools.GetActive(trans.gameObject) || !grid.hideInactive)
                {                    
                    items.Add(trans);
                }
            }

            return items;
        }


        public static Vector2 GetPosition(this Quadrant quadrant)
        {
            // Returns the corner at half the quadrant's dimensions, signed per quadrant: One is
            // (+x, -y), Two (+x, +y), Three (-x, +y), Four (-x, -y). The Vector3 result converts
            // to Vector2 and drops z.
            Vector3 dimensions = ExpansionDisplayHelper.ExpansionDisplayLayer.ExpansionDisplayQuadrant.Dimensions / 2;
            Vector2 evaluationVector2 = Vector3.zero;
            switch (quadrant)
            {
                case Quadrant.One:
                    evaluationVector2 = new Vector2(1, -1);
                    break;
                case Quadrant.Two:
                    evaluationVector2 = new Vector2(1, 1);
                    break;
                case Quadrant.Three:
                    evaluationVector2 = new Vector2(-1, 1);
                    break;
                case Quadrant.Four:
                    evaluationVector2 = new Vector2(-1, -1);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("quadrant");
            }

            return new Vector3(evaluationVector2.x * dimensions.x, evaluationVector2.y * dimensions.y);
        }

        public static bool IsColorEqual(this Color color, Color color2)
        {
            // Alpha is ignored and channels are compared as exact floats.
            return color.r == color2.r && color.g == color2.g && color.b == color2.b;
        }

        /// <summary>
        /// Plain static helpers, not extension methods: null and empty are both reported as true.
        /// </summary>
        public static bool IsNullOrEmpty(XmlAttribute xml)
        {
            return xml == null || string.IsNullOrEmpty(xml.Value);
        }

        public static bool IsNullOrEmpty(XmlAttributeCollection xml)
        {
            return xml == null || xml.Count <= 0;
        }

        public static bool IsNullOrEmpty(XmlNodeList xml)
        {
            return xml == null || xml.Count <= 0;
        }

        #region String
        /// <summary>
        /// n counts from 1: in "a.b.c", the 2nd '.' is at 3. No nth match, or n of 0 or less, gives
        /// -1.
        /// </summary>
        public static int NthIndexOf(this string s, char t, int n)
        {
            var count = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == t)
                {
                    count++;
                    if (count == n)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }


        /// <summary>
        /// Returns a new array one shorter; index must lie in 0..Length-1 and source must not be
        /// empty. Example: [a,b,c,d] with index 1 gives [a,c,d].
        /// </summary>
        public static T[] RemoveAt<T>(this T[] source, int index)
        {
            T[] dest = new T[source.Length - 1];
            if (index > 0)
                Array.Copy(source, 0, dest, 0, index);

            if (index < source.Length - 1)
                Array.Copy(source, index + 1, dest, index, source.Length - index - 1);

            return dest;
        }

        public static string ReplaceFirst(this string text, string search, string replace)
        {
            // String.IndexOf(string) compares by the current culture, and only the first match is
            // replaced; no match returns text unchanged.
            int pos = text.IndexOf(search);
            if (pos < 0)
            {
                return text;
            }

            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        }
        #endregion

        #region UISprite

        public static bool SetUISpriteNameUsingXmlId(this UISprite sprite, string id, bool squelch = false)
        {
            // Any exception while setting the sprite becomes false; squelch only suppresses the
            // error log.
            try
            {
                return _SetUISpriteNameUsingXmlId(sprite, id, squelch);
            }
            catch (Exception)
            {
                if (!squelch)
                {
                    DBG.Log("unhandled_exception\" SetUISpriteNameUsingXmlId_error=" + id, DBG.LogSeverity.ERROR);
                }
                return false;
            }
        }

        public static void SetUnitPortrait(this UITexture portrait, string id)
        {
            UIImageConfig uiIC = Main.gameConfig.uiImages[id];
            // The config's spriteName names a PNG under Images/ui/unit_portraits.
            Texture texture = Util.LoadResource<Texture>(string.Format("Images/ui/unit_portraits/{0}", uiIC.spriteName), ".png");
            portrait.mainTexture = texture;
        }

        public static void SetTexture(this UITexture texture, string id)
        {
            // The id goes straight to UIAssetMgr.LoadImage, with no config lookup.
            Texture tex = UIAssetMgr.LoadImage(id);
            texture.mainTexture = tex;
        }

        public static void SetUnitSpritePortrait(this UISprite portrait, string id)
        {
            UIImageConfig uiIC = Main.gameConfig.uiImages[id];
            string texture =string.Format(string.Format("{0}",uiIC.spriteName));
            // Changes only the sprite name and leaves the current atlas in place.
            portrait.spriteName = texture;
        }

        #endregion


        public static string ToBuildTargetString(this RuntimePlatform platform)
        {
            // Editors map to device targets: the macOS editor to "iPhone" and the Windows editor
            // to "Android"; any other platform gives "WebPlayer".
            switch (platform)
            {
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.OSXEditor:
                    return "iPhone";
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.WindowsEditor:
                    return "Android";
                default:
                    return "WebPlayer";
            }
        }

        public static byte[] ToBytes(this string str)
        {
            // Copies raw UTF-16 code units, two bytes per char, in the machine's byte order.
            var data = new byte[str.Length * 2];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, data, 0, data.Length);
            return data;
        }

        public static string ToIndentedString(this XmlDocument doc)
        {
            var stringWriter = new StringWriter(new StringBuilder()); 
            // StringWriter reports UTF-16, so the saved XML declaration names that encoding.
            var xmlTextWriter = new XmlTextWriter(stringWriter) { Formatting = Formatting.Indented };
            doc.Save(xmlTextWriter);
            return stringWriter.ToString();
        }

        #region UIWidgetStatus
        public static void SetUIActive(this UISprite sprite, bool active)
        {
            // Active tints white and inactive tints black; alpha is kept.
            sprite.color = active == true ? new Color(1, 1, 1, sprite.color.a) : new Color(0, 0, 0, sprite.color.a);
        }

        public static void SetUIActive(this UITexture sprite, bool active)
        {
            sprite.color = active == true ? new Color(1, 1, 1, sprite.color.a) : new Color(0, 0, 0, sprite.color.a);
        }
        public static void SetUIActive(this UILabel label, bool active)
        {
            if (active)
            {
                // Color.cyan marks originColor as not yet captured, so the first activation
                // records the label's current colour as its original.
                if (label.originColor == Color.cyan)
                {
                    label.originColor = label.color;
                }
                label.color = label.originColor;
            }
            else
            {
                // Inactive labels get a fixed gray with full alpha.
                float[] grayRGB = new float[3];
                for (int i = 0; i < grayRGB.Length; i++)
                {
                    grayRGB[i] = 0.23529412f;
                }
                label.color = new Color(grayRGB[0], grayRGB[1], grayRGB[2]);
            }
        }

        public static void SetUILableStatus(this UILabel label,bool normal)
        {
            // Both status helpers do nothing without the matching style component and otherwise
            // hand the state to its SetUIActive.
            UILableStyle lable = label.GetComponent<UILableStyle>();
            if (lable == null)
            {
                return;
            }
            if (normal)
            {
                lable.SetUIActive(true);
            }            
            else
            {
                lable.SetUIActive(false);
            }            
        }

        public static void SetUISpriteStatus(this UISprite label, bool normal)
        {
            UISpriteStyle lable = label.GetComponent<UISpriteStyle>();
            if (lable == null)
            {
                return;
            }
            if (normal)
            {
                lable.SetUIActive(true);
            }
            else
            {
                lable.SetUIActive(false);
            }
        }
        #endregion 
    }
