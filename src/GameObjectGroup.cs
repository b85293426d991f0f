/*
 * Keeps a list of Unity GameObjects and applies visual changes to all of them at once: show and
 * hide go through each object's Asset component, and alpha, brightness, color and scale go through
 * Util helpers or tk2d sprites. Each setter stores the value in a field and then pushes it to the
 * objects currently in the list. The getters return those stored values rather than reading the
 * objects back, and Add does not apply them to objects added later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameObjectGroup :IEnumerable
{
    /// <summary>
    /// reset restores brightness to 100 and color to white, but leaves alpha and scale as they are.
    /// </summary>
    private float m_brightness = 100f;
    private float m_scale = 1f;
    private float m_alpha = 1f;
    private Color m_color = Color.white;

    public List<GameObject> gameObjects = new List<GameObject>();

    public GameObjectGroup () {
       
    }

    public void Add(GameObject go)
    {
        gameObjects.Add(go);
    }

    public void Clear()
    {
        gameObjects.Clear();
    }

    public int Count()
    {
        return gameObjects.Count;
    }

    public IEnumerator GetEnumerator() {   
        // The count is read once at the start, so objects added during enumeration are not
        // yielded.
        for (int i = 0, il = this.gameObjects.Count; i < il; ++i)
        {
            yield return this.gameObjects[i];
        }
    }

    public void Hide () {
        // Every object must carry an Asset component, because GetComponent returns null without
        // one and the call then throws.
        foreach (GameObject go in gameObjects) {
            go.GetComponent<Asset>().Hide();
        }
    }

    public void reset () {
        this.setBrightness (100f); 
        this.SetColor (Color.white);
    }

    private void SetAlpha(float val) {
        m_alpha = val;

        foreach (GameObject go in gameObjects) {
            Util.ChangeAlpha(go, m_alpha);
        }
    }

    private void setBrightness(float val) {
        m_brightness = val;

        foreach (GameObject go in gameObjects) {
            Util.ChangeBrightness(go, m_brightness);
        }
    }

    private void SetColor(Color color) {
        m_color = color;

        foreach (GameObject go in gameObjects) {
            Util.ChangeColor(go, m_color);
        }
    }

    public void Show () {
        foreach (GameObject go in gameObjects) {
            go.GetComponent<Asset>().Show();
        }
    }

    /// <summary>
    /// Concatenates the lists in order and keeps duplicates, so an object in two groups appears
    /// twice; the source groups' stored alpha, color, brightness and scale are not carried over.
    /// </summary>
    public static GameObjectGroup Union(List<GameObjectGroup> gogs) 
    {
        GameObjectGroup result = new GameObjectGroup();
        foreach(GameObjectGroup gog in gogs) 
        {
            foreach(GameObject go in gog.gameObjects) 
            {
                result.Add(go);
            }
        }
        return result;
    }

    public float scale {
        get {
            return this.m_scale;
        }
        set {
            this.m_scale = value;
            
            foreach (GameObject go in gameObjects) {
                // Null entries, including destroyed objects, are skipped.
                if (go != null) {
                    tk2dSprite sprite = go.GetComponent<tk2dSprite>();
                    if (sprite != null) {
                        // Mesh caching is allowed only at a scale of exactly 1.
                        if(m_scale != 1)
                        {
                            sprite.SetCanCacheMesh(false);
                        }else{
                            sprite.SetCanCacheMesh(true);
                        }
                        
                        // A negative x marks a mirrored sprite, and its sign is kept: an x of -2
                        // set to 0.5 becomes (-0.5, 0.5, 1).
                        if(sprite.scale.x < 0f) {
                            sprite.scale = new Vector3(-m_scale, m_scale, 1f);
                        }
                        else {
                            sprite.scale = new Vector3(m_scale, m_scale, 1f);
                        }

                    } else {
                        // Objects without a tk2dSprite are scaled through the transform, which
                        // overwrites any mirroring and sets z to 1.
                        go.transform.localScale = new Vector3 (m_scale, m_scale, 1f);
                    }
                }
            }
        }
    }

    public float alpha {
        get {
            return this.m_alpha;
        }
        set {
            this.SetAlpha(value);
        }
    }

    public float brightness {
        get {
            return this.m_brightness;
        }
        set {
            this.setBrightness(value);
        }
    }

    public Color color {
        get {
            return this.m_color;
        }
        set {
            this.SetColor(value);
        }
    }
}
