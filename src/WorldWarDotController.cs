/*
 * Drives one territory marker on the world war map. Init binds the controller to a prefab's child
 * widgets and click listener, and SetPlayer attaches a WorldWarDotData model and repaints through
 * InitUI, which calls InitStars and InitSprite. A click goes from OnClick through the window
 * controller: the previously selected marker gets Unselect and this one gets Select, which move
 * and scale it with tween components and attach particles under the marker. The static isSelecting
 * flag is set by Select and cleared when tween[0] finishes, and while it is set every marker
 * ignores clicks. PlayUpdateSequence starts a coroutine that reveals stars one tick at a time
 * through UpdateUI, and while it runs m_playingSequence makes InitStars and InitSprite return
 * early so they do not overwrite the animation.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using XLua;

/// <summary>
/// XLua's Hotfix attribute marks the class so its methods can be patched from Lua at runtime.
/// </summary>
[Hotfix]
public class WorldWarDotController : MonoBehaviour
{
	/// <summary>
	/// Factor passed to WinMgr.MakePixelPerfectTimesPercent whenever the building sprite name is
	/// set, after the sprite is made pixel perfect.
	/// </summary>
	private const float spriteScale = 0.006f;

	/// <summary>
	/// Each map size has a scale pair and a y-offset pair. InitSprite applies the plain value and
	/// uses it as the start of the select tweens; the Selected value is the tweens' target. The
	/// large values apply to any map that is neither TWENTY nor FIFTY.
	/// </summary>
	private const float largeScale = 1.0f;
	private const float largeScaleSelected = largeScale * 1.5f;

	private const float mediumScale = 1.2f;
	private const float mediumScaleSelected = 1.7f;

	private const float smallScale = 1.4f;
	private const float smallScaleSelected = 1.9f;

	/// <summary>
	/// The large map also uses z 0 for the container, while TWENTY and FIFTY use z -0.1.
	/// </summary>
	private const float largePos = 0 + 0.0f;
	private const float largePosSelected = largePos + 0.25f;

	private const float mediumPos = 0 + 0.1f;
	private const float mediumPosSelected = 0.4f;

	private const float smallPos = 0 + 0.1f;
	private const float smallPosSelected = 0.45f;

	//Sword default pos
	private const float smallSwordOffset = 1.2f;
	/// <summary>
	/// Read by UpdateSword as the y of recommendedContainer under this marker: TWENTY uses 1.2,
	/// FIFTY 1.0 and any other map 0.8.
	/// </summary>
	private const float mediumSwordOffset = 1.0f;
	private const float largeSwordOffset = 0.8f;

	/// <summary>
	/// Tints for the building sprite, set in SetPlayer. They are separate from the GlobalVars team
	/// colors, which go into the renderer material through UpdateRendererWithTeamColor.
	/// </summary>
	Color goodGuyColor = new Color(0.58f, 0.7f, 0.97f);
	Color badGuyColor = new Color(0.87f, 0.54f, 0.54f);
	Color playerColor = new Color(1f, 1f, 1f);
	Color levelSpriteColor = new Color(0.25f, 0.5f, 1f);

	/// <summary>
	/// Static, so it is shared by every marker. Select sets it and OnDownFinished clears it, and
	/// OnClick ignores clicks while it is true.
	/// </summary>
	public static bool isSelecting = false;

	/// <summary>
	/// Root of the marker's widgets, parented under this object in Init. Every particle this
	/// controller creates is parented to it at local y -0.5.
	/// </summary>
	GameObject m_dotInfo = null;
	UILabel label = null;
	UILabel levelLabel = null;
	UISprite levelSprite = null;
	GameObject starSlotsContainer = null;
	GameObject starsContainer = null;
	UISprite sprite = null;
	UISprite donationSprite = null;
	GameObject m_selectParticle = null;
	GameObject m_recommendedParticle = null;
	GameObject m_smokeParticle = null;
	GameObject m_conquerParticle = null;
	GameObject m_damageSmokeParticle = null;
	GameObject m_damageParticle = null;
	GameObject m_swapEffect = null;

	Transform spriteContainer = null;
	/// <summary>
	/// Filled once in Init from the direct children that carry a UISprite, in child order, so index
	/// i in stars is the i-th star to light.
	/// </summary>
	List<UISprite> starSlots = null;
	List<UISprite> stars = null;

	/// <summary>
	/// Indices follow GetComponents order on each object. For tween, [0] is played by MoveUp and
	/// [1] by MoveDown. For tweenScales, tweenScalePos and textTweenPos, [0] grows or raises and
	/// [1] reverses it.
	/// </summary>
	TweenPosition[] tween = null;
	TweenScale[] tweenScales = null; 
	TweenPosition[] tweenScalePos = null;
	TweenPosition[] textTweenPos = null;

	//this is the model
	private WorldWarDotData m_dot = null;
	/// <summary>
	/// SetPlayer copies the model's stars into this count unless a sequence is playing, so
	/// PlayUpdateSequence has work only when the model's stars rise after that sync.
	/// </summary>
	private int m_currentStarCount = 0;//track the stars of the park within this controller, dot.stars represent the max of the model yet to be achieved.

	private WorldWarMgr m_worldWarMgr = null;
	/// <summary>
	/// True for the whole life of the UpdateSequence coroutine, including while it waits for the
	/// world to load.
	/// </summary>
	private bool m_playingSequence = false;
	/// <summary>
	/// One object owned by the window and moved between markers: UpdateSword parents it here, and
	/// Unselect hands it back to the window.
	/// </summary>
	private GameObject recommendedContainer = null;
	/// <summary>
	/// Makes InitSprite set position, scale and tween endpoints only once per binding. Init and
	/// Reset clear it.
	/// </summary>
	private bool m_spriteInit = false;

	// When updating the renderer with a new color, we check if the material has already been created
	static Dictionary<Color, Material> m_materialCache = new Dictionary<Color, Material>();

	/// <summary>
	/// The next UpdateRendererWithTeamColor call for any color clones a fresh material from that
	/// marker's renderer.
	/// </summary>
	public static void ClearMaterialCache()
	{
		m_materialCache.Clear();
	}

	public WorldWarDotData GetDot()
	{
		return m_dot;
	}

	void Hide()
	{
		starSlotsContainer.SetActive(false);
		starsContainer.SetActive(false);
	}

	/// <summary>
	/// Must run before any other method, because it fills every widget reference. It also clears
	/// the binding state, so the same controller can be set up again for another marker. It ends
	/// with InitUI, which with no model shows the neutral color and hides the sprite, stars and
	/// level label.
	/// </summary>
	public void Init(GameObject dotInfo)
	{
		m_dotInfo = dotInfo;
		m_dot = null;
		m_currentStarCount = 0;
		m_worldWarMgr = Main.GetInstance().worldWarMgr;
		m_playingSequence = false;
		m_spriteInit = false;
		recommendedContainer = WinMgr.GetInstance().worldWarWin.recommendedContainer;
		Util.Parent(m_dotInfo, gameObject);

		this.tween = gameObject.GetComponents<TweenPosition>();
		// OnDownFinished fires when tween[0], the tween MoveUp plays, completes, and that is the
		// point where isSelecting is cleared.
		this.tween[0].AddOnFinished(OnDownFinished);

		Transform textContainer = dotInfo.transform.FindChild("textContainer");
		this.label = textContainer.FindChild("Label").GetComponent<UILabel>();
		this.label.gameObject.SetActive(false);
		this.textTweenPos = textContainer.gameObject.GetComponents<TweenPosition>();

		spriteContainer = dotInfo.transform.FindChild("spriteContainer");
		sprite = spriteContainer.FindChild("sprite").GetComponent<UISprite>();
		starSlotsContainer = spriteContainer.FindChild("starSlotsContainer").gameObject;
		starsContainer = spriteContainer.FindChild("starsContainer").gameObject;
		levelLabel = spriteContainer.FindChild("LevelLabel").GetComponent<UILabel>();
		levelSprite = spriteContainer.FindChild("LevelLabel").FindChild("LevelSprite").GetComponent<UISprite>();
		donationSprite = spriteContainer.FindChild("DonationSprite").GetComponent<UISprite>();

		//share the components dude.
		tweenScales = spriteContainer.gameObject.GetComponents<TweenScale>();
		tweenScalePos = spriteContainer.gameObject.GetComponents<TweenPosition>();

		starSlots = new List<UISprite>();
		stars = new List<UISprite>();
		if (starsContainer != null) {
			UISprite star;
			// Children without a UISprite are skipped, so the list length equals the number of
			// sprite children and not childCount.
			for (int i = 0; i < starsContainer.transform.childCount; ++i) {
				star = starsContainer.transform.GetChild (i).gameObject.GetComponent<UISprite> ();
				if (star != null) {
					stars.Add (star);
				}
			}
		}
		if (starSlotsContainer != null) {
			UISprite slot;
			for (int i = 0; i < starSlotsContainer.transform.childCount; ++i) {
				slot = starSlotsContainer.transform.GetChild (i).gameObject.GetComponent<UISprite> ();
				if (slot != null) {
					starSlots.Add (slot);
				}
			}
		}

		UIEventListener listener = UIEventListener.Get(m_dotInfo as GameObject);
		// Every click on the marker root goes to OnClick.
		listener.onClick += OnClick;

		InitUI();
	}

	/// <summary>
	/// Chooses the building sprite from the model's stars, not the animated count, so it shows the
	/// end state with no effects. Conquer is checked before contention, so when both thresholds are
	/// met the sprite is destroyed. For example, age 7 below both thresholds gives WorldWar_Age7,
	/// and between the two it gives WorldWar_Age7_Damage.
	/// </summary>
	public void InitSprite()
	{
		if (m_playingSequence)
		{
			return;
		}
		if (m_dot == null)
		{
			sprite.gameObject.SetActive(false);
			donationSprite.gameObject.SetActive(false);
			return;
		}

		if (!m_spriteInit)
		{
			//Set Position/scale.
			m_spriteInit = true;
			// The z here is -0.06, while UpdateSprite later uses z 0 when it changes the sprite.
			Vector3 spritePos = new Vector3(0, -0.5f, -0.06f);
			String spriteName = "WorldWar_Age";
			spriteName += m_dot.clanMember.age;
			if (m_dot.stars >= Main.GetInstance().worldWarMgr.GetConfig().ConquerStarReq) {
				spriteName = "WorldWar_Destroyed";
			} else if (m_dot.stars >= Main.GetInstance().worldWarMgr.GetConfig().ContentionStarReq) {
				spriteName = spriteName + "_Damage";
			}

			sprite.gameObject.SetActive(true);
			Extensions.SetUISpriteNameUsingXmlId(sprite, spriteName);
			WinMgr.MakePixelPerfectTimesPercent(sprite, spriteScale);
			sprite.transform.localPosition = spritePos;
			// The endpoints mirror each other, [0] going normal to selected and [1] going selected
			// to normal, so ScaleUp and ScaleDown undo each other from any state.
			if (Main.GetInstance().worldWarMgr.GetMap() == WorldWarMap.TWENTY)
			{
				spriteContainer.localPosition = new Vector3(0, smallPos, -0.1f);
				spriteContainer.localScale = new Vector3(smallScale, smallScale, smallScale);

				tweenScales[0].from = new Vector3(smallScale, smallScale, smallScale);
				tweenScales[0].to = new Vector3(smallScaleSelected, smallScaleSelected, smallScaleSelected);

				tweenScales[1].from = new Vector3(smallScaleSelected, smallScaleSelected, smallScaleSelected);
				tweenScales[1].to = new Vector3(smallScale, smallScale, smallScale);

				tweenScalePos[0].from = new Vector3(0, smallPos, -0.1f);
				tweenScalePos[0].to = new Vector3(0, smallPosSelected, -0.1f);

				tweenScalePos[1].from = new Vector3(0, smallPosSelected, -0.1f);
				tweenScalePos[1].to = new Vector3(0, smallPos, -0.1f);
			}
			else if (Main.GetInstance().worldWarMgr.GetMap() == WorldWarMap.FIFTY)
			{
				spriteContainer.localPosition = new Vector3(0, mediumPos, -0.1f);
				spriteContainer.localScale = new Vector3(mediumScale, mediumScale, mediumScale);

				tweenScales[0].from = new Vector3(mediumScale, mediumScale, mediumScale);
				tweenScales[0].to = new Vector3(mediumScaleSelected, mediumScaleSelected, mediumScaleSelected);

				tweenScales[1].from = new Vector3(mediumScaleSelected, mediumScaleSelected, mediumScaleSelected);
				tweenScales[1].to = new Vector3(mediumScale, mediumScale, mediumScale);

				tweenScalePos[0].from = new Vector3(0, mediumPos, -0.1f);
				tweenScalePos[0].to = new Vector3(0, mediumPosSelected, -0.1f);

				tweenScalePos[1].from = new Vector3(0, mediumPosSelected, -0.1f);
				tweenScalePos[1].to = new Vector3(0, mediumPos, -0.1f);
			}
			else
			{
				spriteContainer.localPosition = new Vector3(0, largePos, 0);
				spriteContainer.localScale = new Vector3(largeScale, largeScale, largeScale);

				tweenScales[0].from = new Vector3(largeScale, largeScale, largeScale);
				tweenScales[0].to = new Vector3(largeScaleSelected, largeScaleSelected, largeScaleSelected);

				tweenScales[1].from = new Vector3(largeScaleSelected, largeScaleSelected, largeScaleSelected);
				tweenScales[1].to = new Vector3(largeScale, largeScale, largeScale);

				tweenScalePos[0].from = new Vector3(0, largePos, 0);
				tweenScalePos[0].to = new Vector3(0, largePosSelected, 0);

				tweenScalePos[1].from = new Vector3(0, largePosSelected, 0);
				tweenScalePos[1].to = new Vector3(0, largePos, 0);

			}
		}

		// On planning day the donation marker shows when the pop value of donated troops plus
		// pending donations is below totalDonatedTroops, for good guys only and not on the local
		// player's own territory, which shouldDisplay flags. For example, a total of 30 with 20
		// donated and 5 pending gives 25 < 30, so the marker shows.
		if (Main.GetInstance().worldWarMgr.GetState() == WorldWarState.PLANNING_DAY)
		{
			int donatedTroops = 0;
			foreach (TroopModel troop in m_dot.currentDonatedTroops)
			{
				donatedTroops += TroopConfig.GetLevelConfig(troop.troopType, troop.level).popValue;
			}
			int donatedTroopsAsPop = 0;
			// When the position has no pending entry, TryGetValue leaves 0, so only the donated
			// troops count.
			Main.GetInstance().psm.pendingTroopDonationsByTerritoryAsPop.TryGetValue(m_dot.position, out donatedTroopsAsPop);
			donatedTroops += donatedTroopsAsPop;
			bool shouldDisplay =  m_dot.clanMember.id.id == Main.GetInstance().pm.GetPlayerID().id;
			donationSprite.gameObject.SetActive(donatedTroops < m_dot.totalDonatedTroops && m_dot.IsGoodGuy() && !shouldDisplay);
		}
		else
		{
			donationSprite.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Static refresh with no bursts or sounds: it lights the first m_dot.stars stars and hides the
	/// rest. A star count larger than the list lights all of them, and 0 lights none.
	/// </summary>
	public void InitStars()
	{
		if (m_playingSequence)
		{
			return;
		}
		if (m_dot == null)
		{
			foreach (UISprite slot in starSlots)
			{
				slot.gameObject.SetActive(false);
			}
			foreach (UISprite star in stars)
			{
				star.gameObject.SetActive(false);
			}
			return;
		}

		foreach (UISprite slot in starSlots)
		{
			slot.gameObject.SetActive(true);
		}

		//fill stars up based on the star count.
		int i = 0;
		int maxStars = m_dot.stars;
		foreach (UISprite star in stars)
		{
			if (i < maxStars)
			{
				// Only inactive stars are switched on, so stars that are already lit keep their
				// state.
				if (!star.gameObject.activeSelf)
				{
					star.gameObject.SetActive(true);
				}
			}
			else
			{
				star.gameObject.SetActive(false);
			}
			i += 1;
		}
	}

	/// <summary>
	/// Sets the team material first: neutral when no model is bound, the player color for the local
	/// player's own territory, and otherwise the good or bad color. It then refreshes stars and
	/// sprite, and hides both star containers on planning day.
	/// </summary>
	public void InitUI()
	{
		levelLabel.gameObject.SetActive(true);
		if (m_dot == null)
		{
			levelLabel.gameObject.SetActive(false);
			UpdateRendererWithTeamColor(GlobalVars.WorldWarNeutralColor);
		}
		else if (m_dot.IsGoodGuy())
		{
			if (m_dot.clanMember.id.id == Main.GetInstance().pm.GetPlayerID().id)
			{
				//Player
				UpdateRendererWithTeamColor(GlobalVars.WorldWarPlayerColor);
			}
			else
			{
				//Good Guy.
				UpdateRendererWithTeamColor(GlobalVars.WorldWarGoodGuyColor);
			}
		}
		else
		{
			UpdateRendererWithTeamColor(GlobalVars.WorldWarBadGuyColor);
			//Bad.
		}

		InitStars();
		InitSprite();

		if (Main.GetInstance().worldWarMgr.GetState() == WorldWarState.PLANNING_DAY) {
			starSlotsContainer.SetActive(false);
			starsContainer.SetActive(false);
		} else {
			starSlotsContainer.SetActive(true);
			starsContainer.SetActive(true);
		}
	}

	/// <summary>
	/// True only after RecommendedOn has created the particle and while RecommendedOff has not
	/// hidden it.
	/// </summary>
	public bool IsRecommended()
	{
		return m_recommendedParticle != null && m_recommendedParticle.activeSelf;
	}

	/// <summary>
	/// Without tweens, the z is shifted by +0.6, which undoes MoveUp's -0.6. Sprite depth 1 here
	/// against 2 in MoveUp draws the raised marker over its neighbors.
	/// </summary>
	public void MoveDown()
	{
		if (tween.Length < 1)
		{
			float x = gameObject.transform.localPosition.x;
			float y = gameObject.transform.localPosition.y;
			float z = gameObject.transform.localPosition.z;
			gameObject.transform.localPosition = new Vector3(x, y, z + 0.6f);
		}
		else
		{
			tween[1].ResetToBeginning();
			tween[1].enabled = true;
		}
		sprite.depth  = 1;
	}
	void MoveUp()
	{
		if (tween.Length < 1)
		{
			float x = gameObject.transform.localPosition.x;
			float y = gameObject.transform.localPosition.y;
			float z = gameObject.transform.localPosition.z;
			gameObject.transform.localPosition = new Vector3(x, y, z - 0.6f);
		}
		else
		{
			tween[0].ResetToBeginning();
			tween[0].enabled = true;
		}
		sprite.depth = 2;
	}

	/// <summary>
	/// Created once per controller and then kept, so later calls do nothing. The render queue is
	/// set on each child's sharedMaterial, so the change reaches every renderer that shares that
	/// material.
	/// </summary>
	void PlayConquerParticle()
	{
		if (m_conquerParticle == null)
		{
			ParticleEffectsMgr.instance.Play(out m_conquerParticle, TagEnum.world_war_conquer_node, transform.position, 3, -1, null);
			if (m_conquerParticle != null)
			{
				Util.Parent(m_conquerParticle.gameObject, m_dotInfo);
				m_conquerParticle.transform.localPosition = new Vector3(0, -0.5f, 0f);

				for (int i = 0; i < m_conquerParticle.transform.childCount; i++)
				{
					ParticleSystem childSys = m_conquerParticle.transform.GetChild(i).gameObject.GetComponent<ParticleSystem>();
					if (childSys != null && childSys.renderer != null)
					{
						childSys.renderer.sharedMaterial.renderQueue = 4050;
					}
				}
			}
		}
	}

	void PlayDamageParticle()
	{
		if (m_damageParticle == null)
		{
			ParticleEffectsMgr.instance.Play(out m_damageParticle, TagEnum.world_war_damage_node, transform.position, 3, -1, null);
			if (m_damageParticle != null)
			{
				Util.Parent(m_damageParticle.gameObject, m_dotInfo);
				m_damageParticle.transform.localPosition = new Vector3(0, -0.5f, 0f);

				for (int i = 0; i < m_damageParticle.transform.childCount; i++)
				{
					ParticleSystem childSys = m_damageParticle.transform.GetChild(i).gameObject.GetComponent<ParticleSystem>();
					if (childSys != null && childSys.renderer != null)
					{
						childSys.renderer.sharedMaterial.renderQueue = 4050;
					}
				}
			}
		}
	}


	/// <summary>
	/// The material is cloned before its queue is changed, so only this instance draws at 4010.
	/// That is below the 4050 used for conquer, damage and star bursts, so in Unity the smoke draws
	/// before them.
	/// </summary>
	void PlayDamageSmokeParticle()
	{
		if (m_damageSmokeParticle == null)
		{
			ParticleEffectsMgr.instance.Play(out m_damageSmokeParticle, TagEnum.world_war_damage_node_smoke, transform.position, 3, -1, null);
			if (m_damageSmokeParticle != null)
			{
				Util.Parent(m_damageSmokeParticle.gameObject, m_dotInfo);
				m_damageSmokeParticle.transform.localPosition = new Vector3(0, -0.5f, 0f);

				if (m_damageSmokeParticle.GetComponent<ParticleSystem>().renderer != null)
				{
					Material renderMat = new Material(m_damageSmokeParticle.GetComponent<ParticleSystem>().renderer.sharedMaterial);
					renderMat.renderQueue = 4010;
					m_damageSmokeParticle.GetComponent<ParticleSystem>().renderer.material = renderMat;
				}
			}


		}
	}

	void PlaySmokeParticle()
	{
		if (m_smokeParticle == null)
		{
			ParticleEffectsMgr.instance.Play(out m_smokeParticle, TagEnum.world_war_node_smoke, transform.position, 3, -1, null);
			if (m_smokeParticle != null)
			{
				Util.Parent(m_smokeParticle.gameObject, m_dotInfo);
				m_smokeParticle.transform.localPosition = new Vector3(0, -0.5f, 0f);
			
				if (m_smokeParticle.GetComponent<ParticleSystem>().renderer != null)
				{
					Material renderMat = new Material(m_smokeParticle.GetComponent<ParticleSystem>().renderer.sharedMaterial);
					renderMat.renderQueue = 4010;
					m_smokeParticle.GetComponent<ParticleSystem>().renderer.material = renderMat;
				}
			}
		}
	}

	/// <summary>
	/// Not cached: every call spawns a new burst under the star. The number after the first
	/// underscore in the star's name picks the tilt, so a name ending in _3 gives (70, 0, 36). A
	/// name without an underscore, or with a non-numeric part there, throws. Numbers outside 1 to 5
	/// keep a zero rotation.
	/// </summary>
	void PlayStarBurst(GameObject star)
	{
		GameObject effect;
		ParticleEffectsMgr.instance.Play(out effect, TagEnum.world_war_star_burst, star.transform.position, 3, -1, null);
		if (effect != null)
		{
			Util.Parent(effect, star);

			String[] starName = star.name.Split('_');
			int starID = Convert.ToInt32(starName[1]);

			Vector3 eulerAngles = new Vector3(0f, 0f, 0f);
			switch (starID)
			{
				case 1:
				{
					eulerAngles = new Vector3(70f, 0f, -10f);
					break;
				}
				case 2:
				{
					eulerAngles = new Vector3(70f, 0f, 14f);
					break;
				}
				case 3:
				{
					eulerAngles = new Vector3(70f, 0f, 36f);
					break;
				}
				case 4:
				{
					eulerAngles = new Vector3(70f, 0f, -14f);
					break;
				}
				case 5:
				{
					eulerAngles = new Vector3(70f, 0f, 10f);
					break;
				}
			}
			// This is a world rotation, set after parenting, so the parent star's rotation does
			// not add to it.
			effect.transform.eulerAngles = eulerAngles;

			if (effect.GetComponent<ParticleSystem>().renderer != null)
			{
				Material renderMat = new Material(effect.GetComponent<ParticleSystem>().renderer.sharedMaterial);
				renderMat.renderQueue = 4050;
				effect.GetComponent<ParticleSystem>().renderer.material = renderMat;
			}
			//materials
			for (int i = 0; i < effect.transform.childCount; i++)
			{
				GameObject childSys = effect.transform.GetChild(i).gameObject;
				if (childSys.GetComponent<ParticleSystem>().renderer != null)
				{
					Material renderMat = new Material(childSys.GetComponent<ParticleSystem>().renderer.sharedMaterial);
					renderMat.renderQueue = 4050;
					childSys.GetComponent<ParticleSystem>().renderer.material = renderMat;
				}
			}
		}
	}

	public void PlaySwapEffect()
	{
	}

	/// <summary>
	/// Does nothing when no model is bound, when the count has already reached the model's stars,
	/// or when a sequence is running. The coroutine is started on Main's MonoBehaviour, so its life
	/// is tied to Main and not to this component.
	/// </summary>
	public void PlayUpdateSequence()
	{
		if (m_dot == null || m_currentStarCount >= m_dot.stars || m_playingSequence)
		{
			return;
		}
		Main.GetInstance().StartCoroutine(UpdateSequence());
	}

	public void RecommendedOff()
	{
		if (m_recommendedParticle != null)
		{
			m_recommendedParticle.SetActive(false);
		}
	}

	/// <summary>
	/// The first call creates the particle and later calls only reactivate it, so it is created at
	/// most once per controller.
	/// </summary>
	public void RecommendedOn()
	{
		if (m_recommendedParticle == null)
		{
			ParticleEffectsMgr.instance.Play(out m_recommendedParticle, TagEnum.world_war_target, transform.position, 3, -1, null);
			if (m_recommendedParticle != null)
			{
				Util.Parent(m_recommendedParticle.gameObject, m_dotInfo);
				m_recommendedParticle.transform.localPosition = new Vector3(0, -0.5f, 0f);
			}
		}
		else
		{
			m_recommendedParticle.SetActive(true);
		}
	}

	/// <summary>
	/// Unbinds the model and hides the labels by alpha, not by deactivating them.
	/// m_currentStarCount and the spawned particles stay as they are, and clearing m_spriteInit
	/// makes the next binding redo the one-time sprite setup.
	/// </summary>
	public void Reset()
	{
		m_dot = null;
		label.alpha = 0f;
		levelLabel.alpha = 0f;
		levelSprite.alpha = 0f;
		donationSprite.alpha = 0f;

		m_spriteInit = false;
	}

	/// <summary>
	/// The text tween plays only on battle day, so on other days the label does not move with the
	/// marker.
	/// </summary>
	void ScaleDown()
	{
		this.tweenScales[1].ResetToBeginning();
		this.tweenScales[1].enabled = true;

		this.tweenScalePos[1].ResetToBeginning();
		this.tweenScalePos[1].enabled = true;

		if (m_worldWarMgr.GetState() == WorldWarState.BATTLE_DAY)
		{
			this.textTweenPos[1].ResetToBeginning();
			this.textTweenPos[1].enabled = true;
		}
	}

	void ScaleUp()
	{
		this.tweenScales[0].ResetToBeginning();
		this.tweenScales[0].enabled = true;

		this.tweenScalePos[0].ResetToBeginning();
		this.tweenScalePos[0].enabled = true;

		if (m_worldWarMgr.GetState() == WorldWarState.BATTLE_DAY)
		{
			this.textTweenPos[0].ResetToBeginning();
			this.textTweenPos[0].enabled = true;
		}
	}
	/// <summary>
	/// Expects a bound model, since m_dot is dereferenced; OnClick only calls it when one is bound.
	/// The select particle uses the small variant on TWENTY maps, and it is re-parented here if
	/// something else has taken it. Finally the window's team filter is switched to this marker's
	/// side, and visibility is refreshed with the window's alpha.
	/// </summary>
	public void Select()
	{
		isSelecting = true;
		MoveUp();
		ScaleUp();

		if (m_selectParticle == null)
		{
			TagEnum tag = (m_worldWarMgr.GetMap() == WorldWarMap.TWENTY) ? TagEnum.world_war_territory_selected_small : TagEnum.world_war_territory_selected;
			ParticleEffectsMgr.instance.Play(out m_selectParticle, tag, transform.position, 3, -1, null);
			if (m_selectParticle != null)
			{
				Util.Parent(m_selectParticle.gameObject, m_dotInfo);
				m_selectParticle.transform.localPosition = new Vector3(0, -0.5f, 0f);
			}
		}
		else
		{
			if (m_selectParticle.transform.parent != m_dotInfo.transform) {
				Util.Parent (m_selectParticle.gameObject, m_dotInfo);
				m_selectParticle.transform.localPosition = new Vector3 (0, -0.5f, 0f);
			}


			m_selectParticle.SetActive(true);
		}

		UpdateSword();

		if (WinMgr.GetInstance().worldWarWin.ShouldShowGoodGuys() != m_dot.IsGoodGuy())
		{
			WinMgr.GetInstance().worldWarWin.SetShouldShowGoodGuys(m_dot.IsGoodGuy());
			WinMgr.GetInstance().worldWarWin.UpdateZoomVisibility();
		}
		UpdateZoomVisibility(WinMgr.GetInstance().worldWarWin.GetAlpha());

	}

	/// <summary>
	/// The name label shows for the player, for good guys on planning day and for bad guys;
	/// otherwise, good guys outside planning day, it is hidden. The level label is the 1-based
	/// index in the team list, so index 2 shows 3, and a model missing from the list gives -1 + 1 =
	/// 0.
	/// </summary>
	public void SetPlayer(WorldWarDotData dotData)
	{
		m_dot = dotData;
		if (!m_playingSequence) {
			m_currentStarCount = m_dot.stars;
		}
		if (m_dot.IsPlayer())
		{
			label.gameObject.SetActive(true);
			label.color = Color.white;
			label.gradientTop = Color.white;
			label.gradientBottom = Color.white;
			label.text = (UIMarkup.playerColor + Util.UnicodeUnEscape(dotData.clanMember.id.name) + UIMarkup.endMarkup);
			sprite.color = Color.white;
		}
		else if ((m_dot.IsGoodGuy() && m_worldWarMgr.GetState() == WorldWarState.PLANNING_DAY))
		{
			label.gameObject.SetActive(true);
			label.color = Color.white;
			label.gradientTop = Color.white;
			label.gradientBottom = Color.white;
			label.text = (UIMarkup.goodColor + Util.UnicodeUnEscape(dotData.clanMember.id.name) + UIMarkup.endMarkup);
		}
		else if (!m_dot.IsGoodGuy())
		{
			label.gameObject.SetActive(true);
			label.color = Color.white;
			label.gradientTop = Color.white;
			label.gradientBottom = Color.white;
			label.text = (UIMarkup.badColor + Util.UnicodeUnEscape(dotData.clanMember.id.name) + UIMarkup.endMarkup);
		}
		else
		{
			label.gameObject.SetActive(false);
		}

		int indexAmongTeammates = -1;
		if (m_dot.IsGoodGuy())
		{
			indexAmongTeammates = m_worldWarMgr.GetGoodGuys().IndexOf(m_dot);
			// Good guys are tinted only on battle day and bad guys only on planning day; otherwise
			// the sprite stays white.
			if (m_worldWarMgr.GetState() == WorldWarState.BATTLE_DAY)
			{

				if (m_dot.IsPlayer())
				{
					sprite.color = playerColor;
				}
				else
				{
					sprite.color = goodGuyColor;
				}
			}
			else
			{
				sprite.color = Color.white;
			}
			levelSprite.color = levelSpriteColor;
		}
		else
		{
			indexAmongTeammates = m_worldWarMgr.GetBadGuys().IndexOf(m_dot);
			if (m_worldWarMgr.GetState() == WorldWarState.PLANNING_DAY)
			{
				sprite.color = badGuyColor;
			}
			else
			{
				sprite.color = Color.white;
			}
			levelSprite.color = Color.red;
		}
		indexAmongTeammates += 1;

		levelLabel.text = indexAmongTeammates.ToString();

		// Runs last so the material, stars and sprite follow the new model and the new label
		// state.
		InitUI();
	}

	void Show()
	{
		if (Main.GetInstance().worldWarMgr.GetState() == WorldWarState.PLANNING_DAY) {
			starSlotsContainer.SetActive(false);
			starsContainer.SetActive(false);
		} else {
			starSlotsContainer.SetActive(true);
			starsContainer.SetActive(true);
		}
	}

	void StopDamageSmokeParticle()
	{
		if (m_damageSmokeParticle != null)
		{
			m_damageSmokeParticle.SetActive(false);
		}

	}

	/// <summary>
	/// Expects Select to have run on this controller, because m_selectParticle is dereferenced
	/// without a check, and expects a bound model. On battle day a bad-guy marker gives the sword
	/// container back to the window and hides it. Good guys other than the player lose their level
	/// and star widgets by alpha outside planning day.
	/// </summary>
	public void Unselect()
	{
		MoveDown();
		ScaleDown();

		m_selectParticle.SetActive(false);
		if (m_worldWarMgr.GetState() == WorldWarState.BATTLE_DAY && !m_dot.IsGoodGuy())
		{
			Util.Parent(recommendedContainer, WinMgr.GetInstance().worldWarWin.gameObject);
			recommendedContainer.SetActive(false);
		}

		if (m_dot.IsGoodGuy() && !m_dot.IsPlayer() && m_worldWarMgr.GetState() != WorldWarState.PLANNING_DAY)
		{
			levelLabel.alpha = 0f;
			levelSprite.alpha = 0f;

			foreach (UISprite slot in starSlotsContainer.GetComponentsInChildren<UISprite>())
			{
				slot.alpha = 0f;
			}

			foreach (UISprite star in starsContainer.GetComponentsInChildren<UISprite>())
			{
				star.alpha = 0f;
			}
		}
	}

	/// <summary>
	/// For each color, the first marker to ask clones its own renderer's sharedMaterial as the
	/// template. The clone is registered with TextureUnloadManager and gets the color in the _TC
	/// shader property. After that, every marker with that color shares the cached material.
	/// </summary>
	void UpdateRendererWithTeamColor(Color color)
	{
		Material teamMat = null;
		if (!m_materialCache.TryGetValue(color, out teamMat))
		{
			teamMat = new Material(renderer.sharedMaterial);
			TextureUnloadManager.getInstance().OnCloneMaterial(renderer.sharedMaterial, teamMat);
			teamMat.SetColor("_TC", color);
			m_materialCache.Add(color, teamMat);
		}
		renderer.sharedMaterial = teamMat;
	}

	/// <summary>
	/// First polls on every fixed update until the world has finished populating and no loading
	/// window is active, so stars do not animate behind a loading screen.
	/// </summary>
	IEnumerator UpdateSequence()
	{
		m_playingSequence = true;
		while ((GlobalVars.isWorldFinishedPopulating && !WinMgr.GetInstance().IsLoadingWinActive()) == false)
		{
			yield return new WaitForFixedUpdate();
		}
		// Runs one step past m_dot.stars: m_currentStarCount counts up to stars inclusive, so with
		// 3 stars and a start of 0 there are four ticks (0,1,2,3), each 0.9 s apart, and each tick
		// shows at most m_currentStarCount stars before the count rises. The count then settles on
		// the model's stars, so the star of a later attack plays in turn.
		while (m_dot != null && m_currentStarCount <= m_dot.stars)
		{
			yield return new WaitForSeconds(.9f);
			UpdateUI();
			m_currentStarCount += 1;
		}
		if (m_dot != null)
		{
			m_currentStarCount = m_dot.stars;
		}
		m_playingSequence = false;
	}

	/// <summary>
	/// Like InitSprite, but driven by the animated count, and it starts the matching particles.
	/// These create at most once, so repeated ticks are cheap. Reaching the conquer threshold stops
	/// the damage smoke and starts the conquer and smoke effects. The sprite is reassigned only
	/// when its name changes. A null model throws here, which UpdateUI guards against.
	/// </summary>
	public void UpdateSprite()
	{
		Vector3 spritePos = new Vector3(0, -0.5f, 0f);
		String spriteName = "WorldWar_Age";
		spriteName += m_dot.clanMember.age;

		if (m_currentStarCount >= Main.GetInstance().worldWarMgr.GetConfig().ConquerStarReq) {
			spriteName = "WorldWar_Destroyed";
			StopDamageSmokeParticle();
			PlayConquerParticle();
			PlaySmokeParticle();
		}
		else if (m_currentStarCount >= Main.GetInstance().worldWarMgr.GetConfig().ContentionStarReq) {
			spriteName = spriteName + "_Damage";
			PlayDamageParticle();
			PlayDamageSmokeParticle();
		}

		if (sprite.spriteName != spriteName)
		{
			Extensions.SetUISpriteNameUsingXmlId(sprite, spriteName);
			WinMgr.MakePixelPerfectTimesPercent(sprite, spriteScale);
			sprite.transform.localPosition = spritePos;

		}

		if (Main.GetInstance().worldWarMgr.GetState() == WorldWarState.PLANNING_DAY)
		{
			int donatedTroops = 0;
			foreach (TroopModel troop in m_dot.currentDonatedTroops)
			{
				donatedTroops += TroopConfig.GetLevelConfig(troop.troopType, troop.level).popValue;
			}
			int donatedTroopsAsPop = 0;
			Main.GetInstance().psm.pendingTroopDonationsByTerritoryAsPop.TryGetValue(m_dot.position, out donatedTroopsAsPop);
			donatedTroops += donatedTroopsAsPop;
			bool shouldDisplay =  m_dot.clanMember.id.id == Main.GetInstance().pm.GetPlayerID().id;
			donationSprite.gameObject.SetActive(donatedTroops < m_dot.totalDonatedTroops && m_dot.IsGoodGuy() && !shouldDisplay);
		}
		else
		{
			donationSprite.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Stars with index i &lt; m_currentStarCount, capped at i &lt;= m_dot.stars, are lit. Only
	/// newly lit ones burst and play a sound. With 3 stars, the ticks for counts 0, 1, 2 and 3
	/// light nothing, then star 0, star 1, and finally star 2 with the three_star cue added.
	/// </summary>
	public void UpdateStars()
	{
		foreach (UISprite slot in starSlots)
		{
			slot.gameObject.SetActive(true);
		}

		//fill stars up based on the star count.
		int i = 0;
		foreach (UISprite star in stars)
		{
			if (i < m_currentStarCount && i <= m_dot.stars)
			{
				if (!star.gameObject.activeSelf)
				{
					star.gameObject.SetActive(true);
					PlayStarBurst (star.gameObject);

					if (m_currentStarCount == 3)
					{
						AudioMgr.Play (TagEnum.three_star);
						AudioMgr.Play (TagEnum.ww_star);
					}
					else if (m_currentStarCount == 5)
					{
						AudioMgr.Play (TagEnum.five_star);
						AudioMgr.Play (TagEnum.ww_star);
					}
					else
					{
						AudioMgr.Play (TagEnum.ww_star);
					}
				}
			}
			else
			{
				star.gameObject.SetActive(false);
			}
			i += 1;
		}
	}

	/// <summary>
	/// Only on battle day, and when the window reports that attacking is allowed, the shared sword
	/// container is moved under this marker at the offset for the current map size. Otherwise it is
	/// hidden wherever it is parented.
	/// </summary>
	public void UpdateSword()
	{
		if (m_worldWarMgr.GetState() == WorldWarState.BATTLE_DAY && WinMgr.GetInstance().worldWarWin.CanAttack())
		{
			Util.Parent(recommendedContainer, m_dotInfo);
			float recommentOffset = largeSwordOffset;
			if (m_worldWarMgr.GetMap() == WorldWarMap.TWENTY)
			{
				recommentOffset = smallSwordOffset;
			}
			else if (m_worldWarMgr.GetMap() == WorldWarMap.FIFTY)
			{
				recommentOffset = mediumSwordOffset;
			}
			recommendedContainer.transform.localPosition = new Vector3(0, recommentOffset, 0);
			recommendedContainer.SetActive(true);
		}
		else
		{
			recommendedContainer.SetActive(false);
		}
	}

	/// <summary>
	/// Both steps read m_dot, so they run only while a model is bound.
	/// </summary>
	public void UpdateUI()
	{
		if (m_dot != null)
		{
			UpdateStars();
			UpdateSprite();
		}
	}

	/// <summary>
	/// Applies the window's zoom alpha. Level widgets stay hidden for good guys that are not
	/// selected outside planning day, and for models with 5 or more stars. Star widgets are hidden
	/// for non-selected good guys other than the player, and for everyone on planning day. Unity's
	/// GetComponentsInChildren without includeInactive skips inactive stars, so they keep their old
	/// alpha.
	/// </summary>
	public void UpdateZoomVisibility(float alpha)
	{
		if (m_dot != null)
		{
			if (m_dot.IsGoodGuy() && !(WinMgr.GetInstance().worldWarWin.GetSelectedDotController() == this) && m_worldWarMgr.GetState() != WorldWarState.PLANNING_DAY)
			{
				levelLabel.alpha = 0f;
				levelSprite.alpha = 0f;
			}
			else if (m_dot.stars >= 5)
			{
				levelLabel.alpha = 0f;
				levelSprite.alpha = 0f;
			}
			else
			{
				levelLabel.alpha = alpha;
				levelSprite.alpha = alpha;
			}
			donationSprite.alpha = alpha;

			if ((m_dot.IsGoodGuy() && !m_dot.IsPlayer() && !(WinMgr.GetInstance().worldWarWin.GetSelectedDotController() == this)) || m_worldWarMgr.GetState() == WorldWarState.PLANNING_DAY)
			{
				foreach (UISprite slot in starSlotsContainer.GetComponentsInChildren<UISprite>())
				{
					slot.alpha = 0f;
				}
				foreach (UISprite star in starsContainer.GetComponentsInChildren<UISprite>())
				{
					star.alpha = 0f;
				}
			}
			else
			{
				foreach (UISprite slot in starSlotsContainer.GetComponentsInChildren<UISprite>())
				{
					slot.alpha = alpha;
				}

				foreach (UISprite star in starsContainer.GetComponentsInChildren<UISprite>())
				{
					star.alpha = alpha;
				}
			}

			// On planning day the name sits below the marker; on other days it sits above the
			// marker.
			if (m_worldWarMgr.GetState() == WorldWarState.PLANNING_DAY)
			{
				label.gameObject.transform.localPosition = new Vector3(0,-0.85f,-0.1f);
			}
			else
			{
				label.gameObject.transform.localPosition = new Vector3(0,0.36f,-0.1f);
			}

			// Checked last, so the player's own labels follow the zoom alpha whatever the branches
			// above set.
			if (m_dot.IsPlayer())
			{
				label.alpha = alpha;
				levelLabel.alpha = alpha;
				levelSprite.alpha = alpha;
			}
		}

	}

	/// <summary>
	/// Runs when tween[0] (MoveUp's tween) ends. It clears the selection lock, and if the window's
	/// selection has moved to another marker meanwhile, it sends this marker back down.
	/// </summary>
	private void OnDownFinished()
	{
		WorldWarDotController.isSelecting = false;
		if (WinMgr.GetInstance().worldWarWin.GetSelectedDotController() != this)
		{
			MoveDown();
		}
	}
	/// <summary>
	/// The tap sound and event log happen on every click. The selection change happens only when a
	/// model is bound, no select animation is running and RailsMgr allows the action. Clicking the
	/// currently selected marker again clears the selection. In states other than planning, battle
	/// and results, nothing else happens.
	/// </summary>
	void OnClick(GameObject go)
	{
		if (IsRecommended())
		{
			AudioMgr.Play (TagEnum.recommended_target);
		}
		else
		{
			AudioMgr.Play (TagEnum.territory_tap);
		}

		DBG.AddEventHistory("world_war_win_dot_click:" + transform.name);

		if (m_dot != null && !isSelecting && RailsMgr.Instance.ShouldAllowWorldWarAction())
		{
			WorldWarWinController winController = WinMgr.GetInstance().worldWarWin;
			if (m_worldWarMgr.GetState() == WorldWarState.PLANNING_DAY)
			{
				// Planning day also closes both donation windows, because they belong to the
				// marker being deselected.
				if (winController.GetSelectedDotController() != null)
				{
					winController.GetSelectedDotController().Unselect();
					WinMgr.GetInstance().HideWorldWarDonateTroopsWin();
					WinMgr.GetInstance().worldWarHud.HideMyDonatedTroopsWin();
				}

				// Unselect leaves the window's selection unchanged, so this compares against the
				// previous selection: if it equals this marker, the click was a second tap on it.
				if (winController.GetSelectedDotController() != this)
				{
					winController.SetSelectedDotController(this);
					winController.GetSelectedDotController().Select();
				}
				else
				{
					winController.SetSelectedDotController(null);
				}

				winController.UpdateSwapWin();
			}
			else if (m_worldWarMgr.GetState() == WorldWarState.BATTLE_DAY || m_worldWarMgr.GetState() == WorldWarState.RESULTS)
			{
				if (winController.GetSelectedDotController() != null)
				{
					winController.GetSelectedDotController().Unselect();
				}

				if (winController.GetSelectedDotController() != this)
				{
					winController.SetSelectedDotController(this);
					winController.GetSelectedDotController().Select();
				}
				else
				{
					winController.SetSelectedDotController(null);
				}
				// Battle and results refresh the attack window, while planning refreshes the swap
				// window.
				winController.UpdateAttackWin();
			}
		}
	}
}
