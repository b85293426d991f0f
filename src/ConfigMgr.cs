/*
 * Builds SpriteConfig values that choose a sprite path and animation name for air barracks troops
 * and rotating defensive buildings. A fighter's config comes from the sprite config manager, and
 * its animation name is then replaced according to bank direction, action and whether the game is
 * at a peaceful home. Other air barracks units get the manager's config unchanged. Rotating
 * shooters get a fresh config whose path and animation strings are composed from direction,
 * action, level and type.
 */
using System;
using System.IO;
using UnityEngine;

public static class ConfigMgr
{
	public static SpriteConfig GetAirBarracksTroopSpriteConfig(EntityController ec, TagEnum action)
	{
		// Only fighters take the bank-aware path.
		if(ec.entityId == TagEnum.fighter){
			return GetFighterSpriteConfig(ec.GetLevel(), ec.GetArtset(), action, ec.display.GetCurrentDirectionName(), ec.display.bankDirection);
		}
		return Singleton<SpriteConfigMgr>.Instance.getEntitySpriteConfig(ec, action);
	}

	public static SpriteConfig GetFighterSpriteConfig(int level, TagEnum artset, TagEnum action, TagEnum direction, TagEnum bankDirection)
	{
		SpriteConfig spriteCfg = Singleton<SpriteConfigMgr>.Instance.getEntitySpriteConfig(TagEnum.fighter, action, direction, level, artset);
		string anim = string.Empty;
		
		switch(bankDirection)
		{
			case TagEnum.BANK_LEFT_HALF: anim = "bank_L_{0}"; break;
			case TagEnum.BANK_LEFT_FULL: anim = "bank_L2_{0}"; break;
			case TagEnum.BANK_RIGHT_HALF: anim = "bank_R_{0}"; break;
			case TagEnum.BANK_RIGHT_FULL: anim = "bank_R2_{0}"; break;
			// An idle fighter away from a peaceful home still gets the walk animation.
			default: 
				if(action == TagEnum.idle && Main.GetInstance().IsAtPeacefulHome()){ 
					anim = "idle_{0}";
				} else { 
					anim = "walk_{0}";
				} 
				break;
		}
		
		string dir = UnitAnimConfig.GetDirection(direction, spriteCfg);
		// The direction string fills the {0} slot, so BANK_LEFT_FULL yields "bank_L2_" followed by
		// that direction.
		spriteCfg.Animation = string.Format(anim, dir);
		
		return spriteCfg;
	}

	public static SpriteConfig GetRotatingShooterSpriteConfig(EntityController ec, int level, TagEnum action, TagEnum rotation) {
		return GetRotatingShooterSpriteConfig(ec.entityId, level, action, rotation);
	}

	public static SpriteConfig GetRotatingShooterSpriteConfig(TagEnum type, int level, TagEnum action, TagEnum direction) {
		string niceType;
		string newDir = string.Empty;
		
		SpriteConfig spriteCfg = new SpriteConfig();
		// An attacking cannon is the only case that gets an animated sprite; everything else is
		// fixed.
		spriteCfg.Type = (action == TagEnum.attack && type == TagEnum.cannon) ? SpriteType.Animated : SpriteType.Fixed;
		
		// East-facing directions reuse the matching west-side frame with a horizontal flip, so e
		// uses "5W" flipped. Directions not listed leave newDir empty and the flip at its default.
		switch(direction) {
			case TagEnum.n: spriteCfg.ShouldFlipHorizontal = false; newDir = "1N"; break;
			case TagEnum.s: spriteCfg.ShouldFlipHorizontal = false; newDir = "9S"; break;
			case TagEnum.e: spriteCfg.ShouldFlipHorizontal = true; newDir = "5W"; break;
			case TagEnum.w: spriteCfg.ShouldFlipHorizontal = false; newDir = "5W"; break;
			case TagEnum.ne: spriteCfg.ShouldFlipHorizontal = true; newDir = "3NW"; break;
			case TagEnum.nw: spriteCfg.ShouldFlipHorizontal = false; newDir = "3NW"; break;
			case TagEnum.se: spriteCfg.ShouldFlipHorizontal = true; newDir = "7SW"; break;
			case TagEnum.sw: spriteCfg.ShouldFlipHorizontal = false; newDir = "7SW"; break;
			case TagEnum.n_ne: spriteCfg.ShouldFlipHorizontal = true; newDir = "2"; break;
			case TagEnum.ne_e: spriteCfg.ShouldFlipHorizontal = true; newDir = "4"; break;
			case TagEnum.e_se: spriteCfg.ShouldFlipHorizontal = true; newDir = "6"; break;
			case TagEnum.se_s: spriteCfg.ShouldFlipHorizontal = true; newDir = "8"; break;
			case TagEnum.s_sw: spriteCfg.ShouldFlipHorizontal = false; newDir = "8"; break;
			case TagEnum.w_sw: spriteCfg.ShouldFlipHorizontal = false; newDir = "6"; break;
			case TagEnum.w_nw: spriteCfg.ShouldFlipHorizontal = false; newDir = "4"; break;
			case TagEnum.nw_n: spriteCfg.ShouldFlipHorizontal = false; newDir = "2"; break;
		}
		
		string animType = string.Empty;
		string pathDir = "collection";
		switch(action)
		{
			case TagEnum.attack: 
				animType = type == TagEnum.tower_air ? "Rotate" : "Fire"; 
				// For a cannon attack the direction collapses to NE when it was "3NW" and to SE
				// otherwise, and the flip is inverted. Actions other than attack and idle leave
				// animType empty.
				if(type == TagEnum.cannon){
					pathDir = "animation";
					if(newDir == "3NW"){
						newDir = "NE";
					} else {
						newDir = "SE";
					}

					spriteCfg.ShouldFlipHorizontal = !spriteCfg.ShouldFlipHorizontal;
				}
				break;
			case TagEnum.idle: 
				animType = "Rotate"; 
				break;
		}
		
		// Levels outside 1 to 7 keep "3" and "military_extras". At levels 4 to 7 the cannon flip
		// inverts again, so an attacking level 4 cannon facing nw goes false, then true, then back
		// to false.
		string levelStr = "3";
		string pathEnding = "military_extras";
		switch(level)
		{
			case 1: case 2:
				if(type == TagEnum.tower_air){
					levelStr = "6";
					pathEnding = "military";
				}
				break;
			case 3: 
				if(type == TagEnum.defender_tower_heavy){
					levelStr = "5";
				}
				break;
			case 4: 
				levelStr = "5";
				if(type == TagEnum.cannon){
					spriteCfg.ShouldFlipHorizontal = !spriteCfg.ShouldFlipHorizontal;
				}
				break;
			case 5: 
				levelStr = "5";
				if(type == TagEnum.defender_tower_heavy){ 
					levelStr = "6"; 
					pathEnding = "8";
				}
				if(type == TagEnum.cannon){
					spriteCfg.ShouldFlipHorizontal = !spriteCfg.ShouldFlipHorizontal;
				}
				break;
			case 6: case 7: 
				levelStr = "6"; 
				if(type == TagEnum.cannon){
					spriteCfg.ShouldFlipHorizontal = !spriteCfg.ShouldFlipHorizontal;
				}
				if(type == TagEnum.defender_tower_heavy){ 
					pathEnding = "8"; 
				} 
				break;
		}
		
		if(type == TagEnum.cannon){
			niceType = "Catapult";
		} else if(type == TagEnum.tower_air){
			niceType = "Air_Defense";
		} else {
			niceType = "Ballista";
		}
		
		// Example: an attacking cannon at level 4 facing nw gives path
		// "Buildings/military_extras/animation" and animation "Catapult_5m_Fire_NE".
		spriteCfg.Path = string.Format("Buildings/{1}/{0}", pathDir, pathEnding);
		spriteCfg.Animation = string.Format("{0}_{1}m_{2}_{3}", niceType, levelStr, animType, newDir);
		
		if(type == TagEnum.defender_tower_heavy){
			// Only the heavy defender tower gets this fixed position offset.
			spriteCfg.pos = new Vector3(0, 70, 0);
		}
		
		return spriteCfg;
	}
}
