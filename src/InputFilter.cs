/*
 * Filters physics raycast hits against a static collider whitelist and the current rail step, so
 * that while a step restricts clicks only an allowed object receives a hit. Init must run before
 * any other member, since the list stays null until then. ProcessRaycastHits returns the hits
 * unchanged when no restricting step is active, a single chosen hit when one qualifies, and an
 * empty array otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class InputFilter {
    /// <summary>
    /// A non-empty list both turns filtering on through Enabled and names the colliders that may be
    /// hit.
    /// </summary>
    static List<Collider> s_whiteList;
    
    public static void Blacklist(Collider collider) {
        foreach (Collider c in s_whiteList) {
            // Matches by game object name rather than by reference, then removes the collider
            // passed in; the break right after the removal ends the loop before the changed list
            // is enumerated again.
            if (collider != null &&
                c != null &&
                collider.gameObject.name.Equals(c.name)) {

                s_whiteList.Remove(collider);
                break;
            }
        }
    }

    public static void Clear() {
        if (s_whiteList.Count == 0) {
            return ;
        }
        s_whiteList.Clear();
    }
    
    public static void Init() {
        s_whiteList = new List<Collider>();
    }
    
    public static bool IsWhiteListed(RaycastHit hit) {
        // With an empty whitelist every hit counts as allowed, which is why ProcessRaycastHits
        // checks Enabled before calling this.
        if (!Enabled) {
            return true;
        }
        
        foreach (Collider c in s_whiteList) {
            if (c == hit.collider) {
                return true;
            }
        }

        return false;
    }
    
    public static RaycastHit[] ProcessRaycastHits(RaycastHit[] hits) {
        if (hits == null) {
            return null;
        }
        
        RailsMgr railsMgr = RailsMgr.Instance;
        List<RaycastHit> whitelisted = null;
        bool filtered = false;
        
        // Filtering applies only when the rails manager is enabled, no persistence error is
        // flagged and no popup is up; in every other case the hits pass through as they came.
        if (railsMgr != null &&
            railsMgr.IsEnabled() &&
            false == GlobalVars.inPersistenceError) {
            
            bool win_mgr_exist = WinMgr.GetInstance() != null;
            
            if (!win_mgr_exist || false == WinMgr.GetInstance().IsPopupUp()) {
                RailStep currentStep = railsMgr.CurrentStep();
                
                if (currentStep != null &&
                    false == currentStep.HasTags(TagEnum.allow_freedom) && 
                    (currentStep.HasTags(TagEnum.click) ||
                        currentStep.HasTags(TagEnum.filter_raycasts) )) { 
                    
                    filtered = true;
                    
                    foreach (RaycastHit h in hits) {
                        if (Enabled &&
                            IsWhiteListed(h)) {
                            
                            if (null == whitelisted) {
                                whitelisted = new List<RaycastHit>(1);
                            }
                            
                            whitelisted.Add(h);
                        } else if (string.Equals(h.collider.name, currentStep.GetGameObjectName(), 
                            StringComparison.OrdinalIgnoreCase)) {
                            // A hit on the step's own target, matched by name ignoring case, wins
                            // at once over any whitelisted hits.
                            return new RaycastHit[1] { h };
                        }
                    }
                }
            }
        }
        
        if (false == filtered) {
            return hits;
        }
        
        if (null != whitelisted) {
            // Highest raycast depth among visible hits that are not whitelisted: widgets must be
            // visible and pass their hit check, other objects must not sit under a UIRect faded
            // below 0.001 alpha. With no such hit it stays int.MinValue.
            int le_max = int.MinValue;
            
            foreach (RaycastHit h in hits) {
                int depth;
                bool has_equal = false;
                
                foreach (RaycastHit cmp in whitelisted) {
                    if (h.Equals(cmp)) {
                        has_equal = true;
                        break;
                    }
                }
                
                if (has_equal) {
                    continue;
                }
                
                GameObject go = h.collider.gameObject;
                UIWidget widget = go.GetComponent<UIWidget>();
                
                if (widget != null) {
                    if (!widget.isVisible || (widget.hitCheck != null &&
                        !widget.hitCheck(h.point) )) {
                        continue;
                    }
                } else {
                    UIRect ui_rect = NGUITools.FindInParents<UIRect>(go);
                    
                    if (ui_rect != null && ui_rect.finalAlpha < 0.001f) {
                        continue;
                    }
                }
                
                depth = NGUITools.CalculateRaycastDepth(go);
                
                if (depth > le_max) {
                    le_max = depth;
                }
            }
            
            // A whitelisted hit at depth 5 against a blocker at depth 7 is rejected, leaving an
            // empty result.
            foreach (RaycastHit h in whitelisted) {
                if (NGUITools.CalculateRaycastDepth(h.collider.gameObject) >
                    le_max) {
                    return new RaycastHit[1] { h };
                }
            }
        }
        
        return new RaycastHit[0];
    }
    
    public static void Whitelist(Collider collider) {
        if (collider != null) {
            s_whiteList.Add(collider);
        }
    }
    
    public static bool Enabled {
        get {
            return s_whiteList.Count > 0;
        }
    }
}
