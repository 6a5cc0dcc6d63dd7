/*
 * Runs one tap battle in which the player's active monsters fight a dungeon's opponents one at a
 * time, until every opponent or every player monster is dead. Start builds the player's team and
 * loads the dungeon. It then preloads opponent and skill prefabs, spawns the first opponent with
 * its AI, and starts the battle either at once (tutorial) or after the start banner. Player taps
 * and opponent AI callbacks share one damage path through PerformAttack, GetDamage and TakeDamage,
 * while skills add buffs whose ticks and endings come back through OnBuffEffect and the two
 * buff-end handlers. OnDie events from BattleMonster drive opponent swaps, player swaps and
 * EndGame, which schedules the result dialog or a tutorial scene by Invoke; Update redraws
 * counters and bars every frame from shared fields such as myMon, oppMon, selectedMonIndex and
 * myPower.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleScene : MonoBehaviour
{
	/// <summary>
	/// One slot per active monster, indexed the same way as myMonsters; the per-slot arrays below
	/// (FX containers, floating texts, tap effects, effect icons, dizzy animations, grow objects)
	/// use the same index, found through GetMonIndex.
	/// </summary>
	public List<BattleSlot> slotList;
	public Transform opponentSlot;
	public Image opponentIcon;
	public ProgressBar opponentHpBar;
	public Text txtOppHp;
	public ProgressBar opponentPowerBar;
	public Transform canvasTransform;
	public FloatingText floatingText;
	public AnimPool tapEffect;
	public Transform opponentSwapContainer;
	public Transform opponentFXContainer;
	public Text textFoodCount;
	public Transform foodContainer;
	public Transform potionContainer;
	public GameObject[] opponentPowerIcons;
	public ComboText comboText;
	public Text goldText, materialText;
	public Transform foodCountIcon;
	public Transform goldCountIcon, materialCountIcon, artifactCountIcon;
	public DungeonInfoPanel dungeonInfoPanel;
	public Image imageBackground;
	public Transform[] playerFXContainerList;
	public FloatingText[] floatingTextList;
	public AnimPool[] tapEffectList;
	public RectTransform[] monScaleList;
	public GameObject[] slotGrowList;
	public PowerBar powerBar;
	public AttackTimer attackTimer;
	public GameObject goResultVictory, goResultLose, goBlackScreen, goPauseDialog;
	public AntiElementAnim antiElementAnim;
	public GameObject[] dizzyAnimList;
	public EffectIconManager oppEffectIcons;
	public EffectIconManager[] playerEffectIconList;
	public GameObject goBossDieAnim;
	public Transform trnStartTextContainer;
	public GameObject startBattleTextPrefab;
	public GameObject swapMonsterFXPrefab;
	public GameObject imagePrefab, healEffectPrefab;

	/// <summary>
	/// IsAntiElement compares a multiplier against this value with ==, so the strong value must
	/// stay different from the weak and normal ones.
	/// </summary>
	private const float elementStrongMultiplier = 2.0f;
	private const float elementWeakMultiplier = 0.5f;
	private const float elementNormalMultiplier = 1.0f;

	/// <summary>
	/// Holds one entry per active monster slot; an entry stays null when that slot has no monster,
	/// and every loop over it skips nulls.
	/// </summary>
	private BattleMonster[] myMonsters;
	private BattleMonster myMon;
	private GameObject opponentObject;
	private BattleMonster oppMon;
	/// <summary>
	/// Stays -1 until SetupPlayerMonster selects slot 0; SwapMonster and InvalidateUI test for -1
	/// so that they skip work that needs a selected slot.
	/// </summary>
	private int selectedMonIndex = -1;
	private int floorIndex;
	/// <summary>
	/// Position in dungeonData.opponentDataList and opponentPrefabList of the opponent being
	/// fought; only OnOpponentMonsterDie advances it.
	/// </summary>
	private int opponentIndex;
	private DungeonData dungeonData;
	private OpponentData opponentData;
	private bool isBattleStarted;		//Indicate battle is started or not.
	private int foodCount;
	/// <summary>
	/// Drop groups rolled on every hit against the opponent; chosen from the monster or boss list
	/// in SetupOpponentMonster.
	/// </summary>
	private ItemDropChanceGroup[] opponentMayDropItems;
	/// <summary>
	/// Count of taps chained within battleConfig.tapComboTime of each other; 0 means no running
	/// combo.
	/// </summary>
	private int tapComboCount;
	private float lastTapTime;
	private int goldEarned, matEarned;
	private int monsterCount;
	private bool opponentCanUseSkill;
	private BattlePower myPower;			//According to number of tap and damage to enemy, player will have certain amount of power.
	private bool isWin;
	//----- Battle Statistic -----
	private int tapCount;
	private int monKilled;
	private float gameStartTime;
	private float timeSpent;
	private List<Item> itemEarnedList;
	//----------------------------
	private int expEarned;
	private OpponentAI oppAi;
	private BattleConfig battleConfig;
	/// <summary>
	/// Filled by PreloadOpponentPrefabs, which must run before SetupOpponentMonster reads it by
	/// opponentIndex.
	/// </summary>
	private Object[] opponentPrefabList;
	/// <summary>
	/// Keyed by a skill's damagePath; PlaySkillAnim indexes it directly, so every skill that can be
	/// cast in this dungeon must be added by PreloadSkillPrefabs.
	/// </summary>
	private Dictionary<string, Object> skillPrefabDic;
	/// <summary>
	/// Turns true the first time a player tap uses a strong element match, and is reported and
	/// cleared in SendAnalytics.
	/// </summary>
	private bool elementWeakness;
	private int skillUsed;

	void Start()
	{
		// The order of the calls below matters: InitDungeon sets dungeonData before the opponent
		// prefabs and opponent are set up, PreloadSkillPrefabs reads the already built myMonsters,
		// and oppAi must exist before StartBattle calls StartAI.
		battleConfig = Resources.Load<BattleConfig>("Data/Config/BattleConfig");
		SetupPlayerMonster();
		InitDungeon();
		PreloadOpponentPrefabs();
		SetupOpponentMonster();
		PreloadSkillPrefabs();
		InitPower();
		InitDungeonInfoPanel();
		// Created here, before any opponent can die, because DropReward adds to it.
		itemEarnedList = new List<Item>();

		// Tutorial battles start at once; otherwise the battle waits for the start banner.
		if(TutorialManager.TutorialProgress != (int)TutorialState.TUTORIAL_DONE) {
			StartBattle();
		}
		else {
			PlayStartBattleText();
		}

		goResultVictory.SetActive(false);
		goResultLose.SetActive(false);
		goBlackScreen.SetActive(false);
		HideDizzyAnim();
		InitAudio();
	}
	
	void Update()
	{
		// Start runs before the first Update, so myMonsters, oppMon, oppAi and myPower already
		// exist when this reads them.
		InvalidateUI();
		HandleBackButton();
	}

	//This will be call every frame.
	void InvalidateUI()
	{
		// Text fields are rewritten every frame from the counters, so changing a counter is enough
		// to update the display.
		goldText.text = goldEarned.ToString();
		materialText.text = matEarned.ToString();
		textFoodCount.text = foodCount.ToString();
		for(int i = 0; i < myMonsters.Length; i++) {
			if(myMonsters[i] != null) {
				slotList[i].Invalidate();
			}
		}
		// HP bar fill as a fraction, e.g. 250 of 1000 HP gives 0.25.
		opponentHpBar.Value = (oppMon.CurrentHp / oppMon.MaxHp);
		txtOppHp.text = oppMon.CurrentHp.ToString("0");
		// The power bar needs a selected monster for the skill cost and element icon; fill is
		// current value over max, and the skill shows ready on the same test as CanCastSkill.
		if(selectedMonIndex != -1) {
			float Power = myPower.CurrentValue / myPower.MaxValue;
			bool IsSkillReady = myPower.CurrentLevel >= myMon.Skill.reqPower && myMon.CanUseSkill();
			Sprite elementIconSprite = slotList[selectedMonIndex].elementIcon.sprite;
			powerBar.SetBar(Power, elementIconSprite, myPower.CurrentLevel, IsSkillReady);
		}
		attackTimer.SetValue(oppAi.GetAttackTimeProgress());

		InvalidateAntiElementEffect();
	}

	/// <summary>
	/// Turns on the first powerLevel icons and turns off the rest, e.g. level 2 with 5 icons shows
	/// icons 0 and 1.
	/// </summary>
	void InvalidatePowerIcon(GameObject[] icons, int powerLevel)
	{
		for(int k = 0; k < icons.Length; k++) {
			icons[k].SetActive(k < powerLevel);
		}
	}

	void InitDungeon()
	{
		dungeonData = DungeonManager.GetCurrentDungeonData();
		imageBackground.sprite = Resources.Load<Sprite>(dungeonData.backgroundPath);
	}

	void InitPower()
	{
		myPower = new BattlePower(battleConfig.maxPowerLevel, battleConfig.maxPowerValue, 0, 0.0f);
	}

	void InitDungeonInfoPanel()
	{
		// Starts the panel at opponent 0 out of the dungeon's opponent count; a single-opponent
		// dungeon hides the panel.
		dungeonInfoPanel.Init(floorIndex, 0, dungeonData.opponentDataList.Length);
		if(dungeonData.opponentDataList.Length < 2) {
			dungeonInfoPanel.gameObject.SetActive(false);
		}
	}

	void SetupPlayerMonster()
	{
		InitMonsters();
		// Slot 0 becomes the first fighter.
		SwapMonster(0);
	}

	void InitMonsters()
	{
		// Reads the active monster list once and assumes it holds at least ACTIVE_MONSTER_COUNT
		// entries, with null for empty slots.
		monsterCount = MonsterManager.ACTIVE_MONSTER_COUNT;
		myMonsters = new BattleMonster[monsterCount];

		Monster[] playerMonsters = null;
		playerMonsters = MonsterManager.Instance.GetActiveMonsters();

		for(int i = 0; i < monsterCount; i++) {
			Monster monster = playerMonsters[i];
			if(monster != null) {
				GameObject playerMonster = (GameObject) Instantiate(Resources.Load(monster.MonsterPath));
				BattleMonster battleMonster = playerMonster.AddComponent<BattleMonster>();
				// Battle stats are base plus bonus for HP, attack and defense.
				battleMonster.Init(
					monster.Hp + monster.BonusHp,
					monster.Attack + monster.BonusAttack,
					monster.Defense + monster.BonusDefense,
					monster.ElementType, monster.MonsterSkill);
				// Player monsters get their own die and buff-end handlers, but they share
				// OnBuffEffect with the opponent.
				battleMonster.OnDie += OnPlayerMonsterDie;
				battleMonster.OnBuffEffect += OnBuffEffect;
				battleMonster.OnBuffEnd += OnPlayerBuffEnd;
				myMonsters[i] = battleMonster;

				// IsPlayerSlowed keeps its tap counter in this property, and OnPlayerBuffEnd
				// resets it.
				playerMonster.AddComponent<CustomProperties>().SetInt("slowCount", 0);

				//Setup the slot info
				slotList[i].Init(playerMonster, monster.Level);
			}
		}
	}
	
	//For mobile version.
	public void SelectMonster(int index)
	{
		// A swap needs a running battle, a different occupied slot holding a living monster, and a
		// current monster that is not disabled.
		if(isBattleStarted && index != selectedMonIndex && myMonsters[index] != null && myMonsters[index].CurrentHp > 0 && !myMon.IsDisabled()) {
			SwapMonster(index);
		}
	}

	void SwapMonster(int index)
	{
		// The old slot stops shaking and shrinks to 0.9 scale, and the new slot grows to 1.1, so
		// only the selected slot stands out.
		if(selectedMonIndex != -1) {
			//Stop shake previous monster
			myMonsters[selectedMonIndex].transform.parent.GetComponent<ShakeObject>().StopShake();
			//Reset the slot size
			slotList[selectedMonIndex].transform.localScale = new Vector3(0.9f, 0.9f, 1f);
			slotList[selectedMonIndex].SetSelected(false);
		}
		slotList[index].SetSelected(true);
		slotList[index].transform.localScale = new Vector3(1.1f, 1.1f, 1f);

		selectedMonIndex = index;
		myMon = myMonsters[index];

		// Shows only the grow object whose index matches the new selection.
		InvalidateSlotGrowObjects();
	}

	void InvalidateSlotGrowObjects()
	{
		for(int i = 0; i < slotGrowList.Length; i++) {
			slotGrowList[i].SetActive(i == selectedMonIndex);
		}
	}

	void InvalidateAntiElementEffect()
	{
		bool isAntiElement = false;
		// Unity's object bool check is false for null or destroyed monsters, so the effect hides
		// during swaps and before the battle starts.
		if(isBattleStarted && myMon && oppMon) {
			isAntiElement = IsAntiElement(myMon, oppMon);
		}
		antiElementAnim.gameObject.SetActive(isAntiElement);
	}

	void PlayStartBattleText()
	{
		GameObject bannerObj = Instantiate(startBattleTextPrefab);
		bannerObj.transform.SetParent(trnStartTextContainer, false);

		// Invoke finds StartBattle by its name as a string, so renaming that method stops the
		// battle from starting without any compile error.
		Invoke("StartBattle", 1.52f);		//Will will the animation time exactly same as the playing length
	}

	void StartBattle()
	{
		// Taps, swaps, skills and die handlers all check this flag, so nothing reacts before this
		// point or after EndGame clears it.
		isBattleStarted = true;
		gameStartTime = Time.time;
		oppAi.StartAI();
	}

	void SetupOpponentMonster()
	{
		opponentData = DungeonManager.GetOpponentData(opponentIndex);
		// Regular monsters roll the dungeon's monster drop list on each hit, and every other
		// opponent type rolls the boss list.
		if(opponentData.oppType == OpponentData.OpponentType.Monster) {
			opponentMayDropItems = dungeonData.monDropList;
		}
		else {
			opponentMayDropItems = dungeonData.bossDropList;
		}

		opponentObject = Instantiate(opponentPrefabList[opponentIndex]) as GameObject;
		opponentObject.transform.SetParent(opponentSlot, false);
		opponentIcon.sprite = ElementHelper.GetElementIconSprite(opponentData.element);

		// Each opponent object gets fresh BattleMonster and OpponentAI components with new
		// subscriptions, and oppMon and oppAi are replaced with them, so the AI attack and skill
		// timers call back into this scene.
		oppMon = opponentObject.AddComponent<BattleMonster>();
		oppMon.Init(opponentData.hp, opponentData.attack, opponentData.defense, opponentData.element,
			SkillManager.GetSkill(opponentData.skillId));
		oppMon.OnDie += OnOpponentMonsterDie;
		oppMon.OnBuffEffect += OnBuffEffect;
		oppMon.OnBuffEnd += OnOpponentBuffEnd;

		//Setup Opponent AI
		oppAi = opponentObject.AddComponent<OpponentAI>();
		oppAi.Init(opponentData.attackRoutine, opponentData.attackSpeed, opponentData.skillSpeed);
		oppAi.OnPerformAttack += OpponentAttack;
		oppAi.OnPerformSkill += OpponentUseSkill;
	}

	void PreloadOpponentPrefabs()
	{
		// One prefab is loaded per opponent, in the same order as opponentDataList, so that
		// opponentIndex selects both of them.
		int count = dungeonData.opponentDataList.Length;
		opponentPrefabList = new Object[count];
		for(int i = 0; i < count; i++) {
			opponentPrefabList[i] = Resources.Load(dungeonData.opponentDataList[i].monsterPath);
		}
	}

	public void PlayerMonsterClick()
	{
	}

	public void OpponentMonsterClick()
	{
		//Perform attack on player click / tap
		if(isBattleStarted && myMon.CanAttack() && IsPlayerSlowed() == false) {
			PlayerAttack();
		}
	}

	//Called when player tap on the enemy
	void PlayerAttack()
	{
		// A confused monster attacks itself instead of the opponent.
		BattleMonster target = myMon.ContainsBuff(BuffType.Confuse) ? myMon : oppMon;

		PerformAttack(myMon, target);
		myMon.PerformAttack();

		//Update combo text
		UpdateTapCombo();
		tapCount++;
		// Power per tap scales with the combo, e.g. powerPerTap 2 at a 120-tap combo gives 2 × 2.0
		// = 4.
		myPower.IncreasePower(battleConfig.powerPerTap * GetComboMultiplier());

		// Stays true once set, so the analytics event records whether any tap in the battle used a
		// strong element.
		if(!elementWeakness) {
			elementWeakness = IsAntiElement(myMon, target);
		}
	}

	void OpponentBeingAttacked()
	{
		RandomDropItem();
	}

	/// <summary>
	/// With a Slow buff of value N, the counter runs 1, 2, … and wraps to 0 at N, and only the wrap
	/// lets a tap through; e.g. N = 3 gives counts 1, 2, 0, so one tap in three attacks. Without a
	/// Slow buff the counter is reset to 0 and every tap passes. Only the first Slow buff is read.
	/// </summary>
	bool IsPlayerSlowed()
	{
		List<BuffComponent> buffs = myMon.GetBuffs(BuffType.Slow);
		CustomProperties myMonProperty = myMon.GetComponent<CustomProperties>();
		int slowCount = 0;
		if(buffs.Count > 0) {
			BuffComponent buff = buffs[0];
			slowCount = myMonProperty.GetInt("slowCount") + 1;
			if(slowCount >= buff.Value) {
				slowCount = 0;
			}
		}
		myMonProperty.SetInt("slowCount", slowCount);

		return slowCount != 0;
	}

	void UpdateTapCombo()
	{
		// A tap within tapComboTime of the previous one extends the combo, and a slower tap resets
		// it to 0, so the first tap of a chain shows no combo text and the second shows 1.
		if(Time.time - lastTapTime < battleConfig.tapComboTime) {
			tapComboCount++;
		}
		else {
			tapComboCount = 0;
		}

		lastTapTime = Time.time;

		if(tapComboCount > 0) {
			comboText.Show(tapComboCount, battleConfig.tapComboTime);
		}
	}

	/// <summary>
	/// Under 50 taps the multiplier is 1; it is 1.5 from 50 to 99, 2 from 100 to 149, 2.5 from 150
	/// to 199, and 3 from 200 up.
	/// </summary>
	float GetComboMultiplier()
	{
		float multiplier = 1.0f;
		if(tapComboCount >= 50) {
			if(tapComboCount < 100) {
				multiplier = 1.5f;
			}
			else if(tapComboCount < 150) {
				multiplier = 2.0f;
			}
			else if(tapComboCount < 200) {
				multiplier = 2.5f;
			}
			else {
				multiplier = 3.0f;
			}
		}

		return multiplier;
	}

	void OpponentAttack()
	{
		// A confused opponent hits itself.
		BattleMonster target = oppMon.ContainsBuff(BuffType.Confuse) ? oppMon : myMon;
		PerformAttack(oppMon, target);
		oppMon.PerformAttack();
	}

	/// <summary>
	/// Shared by player taps and opponent attacks; the branch on defender decides where the damage
	/// text and hit effect appear.
	/// </summary>
	void PerformAttack(BattleMonster attacker, BattleMonster defender)
	{
		// Passed to ShowText for the damage text; set to 90 when a player tap has a strong element
		// match against the opponent.
		int criticalSize = 45;

		float dmg = GetDamage(attacker, defender);
		TakeDamage(dmg, defender);
		FloatingText floatText = null;
		AnimPool animPool = null;
		Vector3 pos;
		bool isTop;

		// Any hit on oppMon takes this branch, including an opponent hitting itself while
		// confused, so it uses the pointer position and rolls drops too.
		if(defender == oppMon) {
			floatText = floatingText;
			animPool = tapEffect;
			pos = Input.mousePosition;
			isTop = true;

			//Check if player choose the element mon which is STRONG anti element to opponent, then do something special.
			if(attacker == myMon && IsAntiElement(attacker, defender)) {
				antiElementAnim.Play();
				criticalSize = 90;
			}
			OpponentBeingAttacked();
		}
		else {
			// Here the defender is a player monster, so GetMonIndex returns its slot.
			int monIndex = GetMonIndex(defender);
			floatText = floatingTextList[monIndex];

			animPool = tapEffectList[monIndex];
			// The effect lands 100 units above the slot's anchor, shifted randomly within a radius
			// of 80.
			pos = defender.transform.parent.GetComponent<RectTransform>().anchoredPosition +
				new Vector2(0, 100f) + Random.insideUnitCircle * 80;
			isTop = false;
		}

		floatText.ShowText("-" + dmg.ToString("0"), defender.transform.parent.GetComponent<RectTransform>().anchoredPosition + new Vector2(0, 100f), Color.red, false, criticalSize, 0.8f, 40);
		animPool.ShowAnim(pos, isTop);
		SoundManager.Instance.PlayHitSound();
	}

	/// <summary>
	/// Damage is (attack − defense) × the element multiplier, with a floor of 1. For example,
	/// attack 50 against defense 20 with Water hitting Fire gives 30 × 2 = 60, while attack 10
	/// against defense 30 gives −20 × 2 = −40, which is raised to 1.
	/// </summary>
	float GetDamage(BattleMonster attacker, BattleMonster defender)
	{
		float damage = attacker.Attack - defender.Defense;

		float elementMultiplier = GetElementMultiplier(attacker, defender);
		damage *= elementMultiplier;
		
		if(damage < 1f) {
			damage = 1f;
		}
		return damage;
	}

	/// <summary>
	/// Each element is strong (×2) against exactly one other, in the cycle Water &gt; Fire &gt;
	/// Grass &gt; Earth &gt; Air &gt; Ice &gt; Magma &gt; Lightning &gt; Water. It is weak (×0.5)
	/// against its own element and against the element that is strong against it. Every other
	/// pairing, and any attacker element not listed here, stays at 1.
	/// </summary>
	float GetElementMultiplier(BattleMonster attacker, BattleMonster defender)
	{
		float elementMultiplier = 1.0f;
		switch(attacker.ElementType) {
			case Element.Water:
				if(defender.ElementType == Element.Fire) {
					elementMultiplier = elementStrongMultiplier;
				}
				else if(defender.ElementType == Element.Lightning || defender.ElementType == Element.Water) {
					elementMultiplier = elementWeakMultiplier;
				}
				break;

			case Element.Fire:
				if(defender.ElementType == Element.Grass) {
					elementMultiplier = elementStrongMultiplier;
				}
				else if(defender.ElementType == Element.Water || defender.ElementType == Element.Fire) {
					elementMultiplier = elementWeakMultiplier;
				}
				break;

			case Element.Grass:
				if(defender.ElementType == Element.Earth) {
					elementMultiplier = elementStrongMultiplier;
				}
				else if(defender.ElementType == Element.Fire || defender.ElementType == Element.Grass) {
					elementMultiplier = elementWeakMultiplier;
				}
				break;

			case Element.Earth:
				if(defender.ElementType == Element.Air) {
					elementMultiplier = elementStrongMultiplier;
				}
				else if(defender.ElementType == Element.Grass || defender.ElementType == Element.Earth) {
					elementMultiplier = elementWeakMultiplier;
				}
				break;

			case Element.Air:
				if(defender.ElementType == Element.Ice) {
					elementMultiplier = elementStrongMultiplier;
				}
				else if(defender.ElementType == Element.Earth || defender.ElementType == Element.Air) {
					elementMultiplier = elementWeakMultiplier;
				}
				break;

			case Element.Ice:
				if(defender.ElementType == Element.Magma) {
					elementMultiplier = elementStrongMultiplier;
				}
				else if(defender.ElementType == Element.Air || defender.ElementType == Element.Ice) {
					elementMultiplier = elementWeakMultiplier;
				}
				break;

			case Element.Magma:
				if(defender.ElementType == Element.Lightning) {
					elementMultiplier = elementStrongMultiplier;
				}
				else if(defender.ElementType == Element.Ice || defender.ElementType == Element.Magma) {
					elementMultiplier = elementWeakMultiplier;
				}
				break;

			case Element.Lightning:
				if(defender.ElementType == Element.Water) {
					elementMultiplier = elementStrongMultiplier;
				}
				else if(defender.ElementType == Element.Magma || defender.ElementType == Element.Lightning) {
					elementMultiplier = elementWeakMultiplier;
				}
				break;
		}
		return elementMultiplier;
	}

	/// <summary>
	/// True only for the strong ×2 pairing; a weak or neutral pairing returns false.
	/// </summary>
	bool IsAntiElement(BattleMonster attacker, BattleMonster defender)
	{
		float multiplier = GetElementMultiplier(attacker, defender);
		if(multiplier == elementStrongMultiplier) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns -1 when the monster is not in myMonsters (for example oppMon), and callers use the
	/// result as an array index, so only player monsters should be passed in.
	/// </summary>
	int GetMonIndex(BattleMonster mon)
	{
		int index = -1;
		for(int i = 0; i < myMonsters.Length; i++) {
			if(myMonsters[i] == mon) {
				index = i;
				break;
			}
		}
		return index;
	}

	/// <summary>
	/// HP can fall below zero here; the hit animation and shake play only while the target still
	/// has HP left.
	/// </summary>
	void TakeDamage(float damage, BattleMonster targetMon)
	{
		targetMon.CurrentHp -= damage;
		if(targetMon.CurrentHp > 0) {
			targetMon.GetComponent<MonAnim>().PlayHit();
			targetMon.transform.parent.GetComponent<ShakeObject>().Shake(2f, 3f, 3.5f);
		}
	}

	void OnOpponentMonsterDie(BattleMonster mon)
	{
		// Deaths after EndGame are ignored, so rewards and stats are counted only once.
		if(isBattleStarted) {
			monKilled++;
			expEarned += opponentData.rewardExp;
			DropReward();
			
			oppAi.StopAI();
			// The last opponent in the list gets the boss death sound.
			if(opponentIndex == dungeonData.opponentDataList.Length - 1) {	//Last opponent of dungeon is a boss
				SoundManager.Instance.PlayBossDieSound();
			}
			else {
				SoundManager.Instance.PlayMonDieSound();
			}
			// Order matters here: the old object is destroyed first, then SetupOpponentMonster
			// replaces oppMon and oppAi, and only after that is the new AI started.
			if(opponentIndex + 1 < dungeonData.opponentDataList.Length) {
				//Move to next opponent
				opponentIndex++;
				Destroy(opponentObject);
				SetupOpponentMonster();
				PlaySwapMonsterFX(opponentSwapContainer);
				dungeonInfoPanel.SetCurrentMon(opponentIndex);
				oppAi.StartAI();	//Resume the opp attack
			}
			else {
				// A win shows the result after 6 seconds, while the boss death animation and the
				// music fade play.
				EndGame(true, 6);
				ShowOppMonDie();
				SoundManager.Instance.FadeOutAudio(SoundManager.SoundChannel.BackgroundMusic, 5);
			}
		}
	}

	void OnPlayerMonsterDie(BattleMonster mon)
	{
		if(isBattleStarted) {
			//Select diff monster to battle
			if(mon == myMon) {
				bool isMonStillAlive = false;
				for(int i = 0; i < monsterCount; i++) {
					if(myMonsters[i] != null && myMonsters[i].IsDead == false) {
						SwapMonster(i);
						isMonStillAlive = true;
						break;
					}
				}

				if(!isMonStillAlive) {
					oppAi.StopAI();
					// The loss screen waits 2 seconds.
					EndGame(false, 2);
					SoundManager.Instance.FadeOutAudio(SoundManager.SoundChannel.BackgroundMusic, 2);
				}
			}
			ShowMyMonDie(mon);

			SoundManager.Instance.PlayMonDieSound();
		}
	}

	void ShowMyMonDie(BattleMonster mon)
	{
		// Plays the lose animation, shows the slot's lose state and turns on the dizzy animation
		// at that monster's slot index.
		mon.GetComponent<MonAnim>().PlayLose();
		int monIndex = GetMonIndex(mon);
		slotList[monIndex].ShowLoseState();
		dizzyAnimList[monIndex].SetActive(true);
	}

	void HideDizzyAnim()
	{
		foreach(GameObject go in dizzyAnimList) {
			go.SetActive(false);
		}
	}

	void ShowOppMonDie()
	{
		opponentObject.SetActive(false);
		goBossDieAnim.SetActive(true);
	}

	void EndGame(bool isWin, float showResultDelay)
	{
		this.isWin = isWin;
		isBattleStarted = false;
		// Uses Time.time, so time spent while paused is not counted.
		timeSpent = Time.time - gameStartTime;

		// In the tutorial, ATTACK5 always returns to the main tutorial, and ATTACK5_2 returns on a
		// win or replays the battle on a loss; other tutorial states schedule nothing. Invoke
		// targets are method names given as strings.
		if(TutorialManager.TutorialProgress != (int)TutorialState.TUTORIAL_DONE) {
			if(TutorialManager.TutorialProgress == (int)TutorialState.TUTORIAL_ATTACK5) {
				Invoke("BackToMainTutorial", 2f);
			}
			else if(TutorialManager.TutorialProgress == (int)TutorialState.TUTORIAL_ATTACK5_2) {
				if(isWin) {
					Invoke("BackToMainTutorial", 2);
				}
				else {
					Invoke("RestartTutorial", 2f);
				}
			}
		}
		else {
			Invoke("ShowDungeonResult", showResultDelay);
		}
	}

	void BackToMainTutorial()
	{
		// Moves the tutorial on by one step before loading the main tutorial scene.
		TutorialManager.TutorialProgress++;
		LoadSceneManager.LoadScene("MainMonSceneTutorial");
	}

	void RestartTutorial()
	{
		LoadSceneManager.LoadScene("BattleSceneTutorial");
	}

	void PlaySwapMonsterFX(Transform parentTransform)
	{
		GameObject fxGO = Instantiate(swapMonsterFXPrefab);
		fxGO.transform.SetParent(parentTransform, false);
	}

	/// <summary>
	/// Each drop group rolls once per hit, and a drop of amount N becomes N separate 1-unit items,
	/// e.g. amount 3 drops three items.
	/// </summary>
	void RandomDropItem()
	{
		foreach(ItemDropChanceGroup monItem in opponentMayDropItems) {
			Item item = monItem.GetDrop();
			if(item != null) {
				for(int i = item.amount; i > 0; i--) {
					Item newItem = new Item(item.typeId, 1);
					DropItem(newItem);
				}
			}
		}
	}

	void DropItem(Item item)
	{
		// Only food and potion drops are handled; items of other categories are skipped.
		switch(item.itemType.category) {
			case ItemCategory.FOOD:
				DropFood(item);
				break;
			case ItemCategory.POTION:
				DropPotion(item);
				break;
		}
	}

	void DropFood(Item food)
	{
		PlayFoodAnim(food);
	}

	bool GetChance(float chance)
	{
		// Random.value can return exactly 1, so a chance of 1 is checked first to make it certain;
		// a chance of 0 never passes.
		return chance == 1 || Random.value < chance;
	}

	/// <summary>
	/// The food pops in at the tap point over 0.2 s, waits 0.2 s, flies to the food counter in 0.3
	/// s, then fades and shrinks over 0.1 s. foodCount goes up only when the last tween finishes.
	/// </summary>
	void PlayFoodAnim(Item food)
	{
		GameObject go = InstantiateImage(ResourcesManager.GetSprite(food.itemType.path), new Vector2(140, 140), foodContainer, Vector2.zero);
		go.transform.position = Input.mousePosition;
		go.GetComponent<RectTransform>().anchoredPosition = go.GetComponent<RectTransform>().anchoredPosition + Random.insideUnitCircle * 80;

		go.transform.localScale = Vector3.zero;
		LeanTween.scale(go, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
			LeanTween.move(go, foodCountIcon.position, 0.3f).setEase(LeanTweenType.easeInQuad).setDelay(0.2f).setOnComplete(() => {
				LeanTween.alpha(go.GetComponent<RectTransform>(), 0f, 0.1f).setEase(LeanTweenType.easeInQuad);
				LeanTween.scale(go, Vector3.zero, 0.1f).setEase(LeanTweenType.easeInQuad).setOnComplete(() => {
					foodCount += food.amount;
					Destroy(go);
				});
			});
		});
	}

	void DropPotion(Item potion)
	{
		GameObject go = InstantiateImage(ResourcesManager.GetSprite(potion.itemType.path), new Vector2(140, 140), potionContainer, Vector2.zero);
		// Potions land at a random spot, x from −155 to 155 and y from 0 to 55, inside the potion
		// container.
		go.GetComponent<RectTransform>().anchoredPosition = new Vector2(-155 + Random.value * 310, Random.value * 55);
		Button btn = go.AddComponent<Button>();
		btn.onClick.AddListener(() => { OnPotionClick(go, potion.itemType); });
		// A potion left unclicked is removed after potionStayTime.
		go.AddComponent<DestroyTimer>().Seconds = battleConfig.potionStayTime;

		// The target is read after anchoredPosition is set, so the potion flies from the tap point
		// to its resting spot.
		PlayDropAnim(go, Input.mousePosition, go.transform.position, 0.5f);
	}

	void OnPotionClick(GameObject target, ItemType itemType)
	{
		Destroy(target);
		// Clicking always removes the potion, but it heals only when the selected monster is
		// alive.
		if(myMon.CurrentHp > 0) {
			int effect = ItemManager.GetHPPotionEffect(itemType.id);
			myMon.CurrentHp += effect;
			floatingTextList[selectedMonIndex].ShowText("+" + effect, myMon.transform.parent.GetComponent<RectTransform>().anchoredPosition + new Vector2(0, 100f), Color.green, true, 60, 2f, 60f);
			PlayHealEffect(playerFXContainerList[selectedMonIndex]);
			SoundManager.Instance.PlayHealSound();
		}
	}

	/// <summary>
	/// Makes a UI image from imagePrefab under parent, with the given size and anchored position
	/// and its aspect ratio kept.
	/// </summary>
	GameObject InstantiateImage(Sprite sprite, Vector2 size, Transform parent, Vector2 position)
	{
		GameObject newGO = Instantiate(imagePrefab);
		newGO.transform.SetParent(parent, false);
		newGO.GetComponent<Image>().sprite = sprite;
		newGO.GetComponent<RectTransform>().sizeDelta = size;
		newGO.GetComponent<RectTransform>().anchoredPosition = position;
		newGO.GetComponent<Image>().preserveAspect = true;
		return newGO;
	}

	void PlayHealEffect(Transform parent)
	{
		GameObject healFX = Instantiate(healEffectPrefab);
		healFX.transform.SetParent(parent, false);
	}

	public void SkillClick()
	{
		//Perform skill on current selected mon
		SkillButtonClick(selectedMonIndex);
	}

	public void SkillButtonClick(int index)
	{
		// Power is consumed before the skill is applied; this method only checks that the battle
		// is running.
		if(isBattleStarted) {
			BattleMonster mon = myMonsters[index];
			myPower.ConsumePower(mon.Skill.reqPower);
			UseSkill(mon);
			myMon.PerformSkill();
			skillUsed++;
		}
	}

	void OpponentUseSkill()
	{
		UseSkill(oppMon);
		oppMon.PerformSkill();
	}

	void ShowFloorResult()
	{
		MessageDialog.ShowMessage("This floor is cleared. Proceed to next floor.", null, null);
	}

	void ShowDungeonResult()
	{
		// Gold is reported from goldEarned, which only counts coins already collected by click or
		// timer.
		BattleResultData resultData = new BattleResultData(isWin, goldEarned, foodCount, expEarned, 
			timeSpent, tapCount, monKilled, itemEarnedList);

		// Taps per second, e.g. 300 taps over 60 s gives 5; casting to long drops the fraction.
		float tapSpeed = tapCount / timeSpent;
		print("Tap speed:" + tapSpeed);
		GooglePlayServiceController.Instance.GATrackEvent("Average", "Tap Speed", "Tap per second", (long) tapSpeed);

		// The stage-100 completion event is sent only once, guarded by a stored flag.
		if(DungeonManager.GetStageNumber(dungeonData.dungeonId) == 100 && PlayerPrefsManager.GetStage100Complete() != 1) {
			double duration = GooglePlayServiceController.Instance.GetTimeDifference_NowAndFirstStarted();
			GooglePlayServiceController.Instance.GATrackEvent("Stage", "Stage 100", "Completed duration", (long) duration);
			PlayerPrefsManager.SetStage100Complete(1);
		}

		SendAnalytics();

		// The black screen sits behind whichever result dialog matches isWin.
		goBlackScreen.SetActive(true);
		if(isWin) {
			goResultVictory.SetActive(true);
			goResultLose.SetActive(false);
			goResultVictory.GetComponent<ResultVictoryDialog>().ShowResult(resultData);
		}
		else {
			goResultVictory.SetActive(false);
			goResultLose.SetActive(true);
			goResultLose.GetComponent<ResultLoseDialog>().ShowResult(resultData);
		}
	}

	void PlayDropAnim(GameObject go, Vector3 from, Vector3 to, float duration = 0.5f)
	{
		// Both control points sit 20 units above the start, at 20% and 30% of the horizontal
		// distance, so the object rises before it moves to the target.
		Vector3 a = new Vector3(from.x + (to.x - from.x) * 0.2f, from.y + 20f);
		Vector3 b = new Vector3(from.x + (to.x - from.x) * 0.3f, from.y + 20f);
		Vector3[] path = { from, b, a, to };
		LeanTween.move(go, path, duration).setEase(LeanTweenType.easeOutQuad);
	}

	void DropReward()
	{
		// The first reward object collects itself after 3 seconds, and each later one 0.03 s after
		// the one before it.
		float delay = 3;		//Dealy time between each item pop up to screen

		foreach(ItemDropChanceGroup rewardGroup in opponentData.rewardItemList) {
			Item item = rewardGroup.GetDrop();
			if(item == null) {
				continue;
			}

			int eachItemCount = item.amount;

			//If reward type is gold, reward should be divided into multiple gold coins.
			int gold = 0;
			if(item.itemType.category == ItemCategory.GOLD) {
				gold = eachItemCount;
				// Gold is split into ceil(amount / goldPerObject) coins, e.g. 1000 gold with
				// goldPerObject 500 gives 2 coins. Other categories make one object per unit.
				eachItemCount = Mathf.CeilToInt((float)eachItemCount / battleConfig.goldPerObject);
			}
			else if(item.itemType.category == ItemCategory.MATERIAL || item.itemType.category == ItemCategory.ARTIFACT ||
				item.itemType.category == ItemCategory.DIAMOND) {
				// Material, artifact and diamond items are listed for the result screen at their
				// full amount; gold and food are not listed.
				itemEarnedList.Add(item);
			}
			for (int i = 0; i < eachItemCount; i++) {
				//Instantiate reward object
				Sprite itemSprite = ResourcesManager.GetSprite(item.itemType.path);
				GameObject go = InstantiateImage(itemSprite, new Vector2(140, 140), potionContainer, Vector2.zero);
				go.GetComponent<RectTransform>().anchoredPosition = new Vector2(-155 + Random.value * 310, Random.value * 55);
				// Each object flies from the opponent slot's parent position to its own random
				// resting spot.
				PlayDropAnim(go, opponentObject.transform.parent.position, go.transform.position, 0.8f);
				ButtonExt btn = go.AddComponent<ButtonExt>();
				btn.AddClickListener(LootClick);
				// Clicking collects the loot early; otherwise the timer calls LootClick, which
				// cancels the timer so the loot is collected only once.
				go.AddComponent<InvokeTimer>().Set(LootClick, delay);
				delay += 0.03f;

				Item newItem = new Item(item.typeId, 1);
				//For gold, each coin will have diff amount of gold. For example: you earned 1200 gold. 1200 will be divided into 3 gold coins, so the first two coins should have 500 each and the third coin will have the remaining.
				if(item.itemType.category == ItemCategory.GOLD) {
					//Split gold
					int goldToUse = 0;
					// Every coin takes goldPerObject while more than that remains, and the last
					// coin takes the rest, e.g. 1000 with 500 gives 500 and then 500, and 250
					// gives one coin of 250.
					if(gold > battleConfig.goldPerObject) {
						goldToUse = battleConfig.goldPerObject;
						gold -= battleConfig.goldPerObject;
					}
					else {
						goldToUse = gold;
					}

					newItem.amount = goldToUse;
				}

				// LootClick reads this item back from the object.
				go.AddComponent<CustomProperties>().SetObject("Item", newItem);
			}
		}
	}

	//When the loot icon is clicked
	public void LootClick(GameObject target)
	{
		//Let flying to the destination point
		//Destroy the icon and start count it.
		Item item = target.GetComponent<CustomProperties>().GetObject("Item") as Item;
		Vector3 toPosition = Vector3.zero, toScale = Vector3.zero;
		float updateScale = 0;

		switch(item.itemType.category) {
			case ItemCategory.GOLD:
				toPosition = goldCountIcon.position;
				// Scales the object down to the icon's height, e.g. a 70-unit icon and a 140-unit
				// object give 0.5.
				updateScale = goldCountIcon.GetComponent<RectTransform>().sizeDelta.y / target.GetComponent<RectTransform>().sizeDelta.y;
				toScale = new Vector3(updateScale, updateScale, 1);
				break;

			case ItemCategory.DIAMOND:
			case ItemCategory.MATERIAL:
			case ItemCategory.ARTIFACT:
				toPosition = materialCountIcon.position;
				updateScale = materialCountIcon.GetComponent<RectTransform>().sizeDelta.y / target.GetComponent<RectTransform>().sizeDelta.y;
				toScale = new Vector3(updateScale, updateScale, 1);
				break;

			case ItemCategory.FOOD:
				toPosition = foodCountIcon.position;
				updateScale = foodCountIcon.GetComponent<RectTransform>().sizeDelta.y / target.GetComponent<RectTransform>().sizeDelta.y;
				toScale = new Vector3(updateScale, updateScale, 1);
				break;
		}

		LeanTween.scale(target, toScale, 0.3f).setEase(LeanTweenType.easeInQuad);
		LeanTween.move(target, toPosition, 0.3f).setEase(LeanTweenType.easeInQuad).setOnComplete(() => {
			Destroy(target);
			AddLootCount(item);
		});

		// Cancelling the timer and removing the button and raycast target stops a later click or
		// the timer from collecting this object a second time.
		target.GetComponent<InvokeTimer>().Cancel();
		Destroy(target.GetComponent<ButtonExt>());
		target.GetComponent<Image>().raycastTarget = false;

		if(item.itemType.category == ItemCategory.GOLD) {
			SoundManager.Instance.PlayCoinSound();
		}
		else if(item.itemType.category == ItemCategory.DIAMOND) {
			SoundManager.Instance.PlayDiamondSound();
		}
		else {
			SoundManager.Instance.PlayItemSound();
		}
	}

	void AddLootCount(Item item)
	{
		// Material, artifact and diamond all add to the one material counter.
		switch(item.itemType.category) {
			case ItemCategory.GOLD:
				goldEarned += item.amount;
				break;
			case ItemCategory.MATERIAL:
				matEarned += item.amount;
				break;
			case ItemCategory.ARTIFACT:
				matEarned += item.amount;
				break;
			case ItemCategory.FOOD:
				foodCount += item.amount;
				break;
			case ItemCategory.DIAMOND:
				matEarned += item.amount;
				break;
		}
	}

	GameObject PlaySkillAnim(string path, Transform parent)
	{
		// The path must have been added by PreloadSkillPrefabs, because a missing key makes the
		// dictionary lookup throw.
		GameObject skillAnim = (GameObject) Instantiate(skillPrefabDic[path]);
		skillAnim.transform.SetParent(parent, false);
		return skillAnim;
	}

	/// <summary>
	/// Deals flat damage with no defense or element step, and shows fixed-size damage text with no
	/// tap effect, hit sound or drop roll.
	/// </summary>
	void SkillAttack(float damage, BattleMonster targetMon)
	{
		TakeDamage(damage, targetMon);
		FloatingText floatText = null;
		
		if(targetMon == oppMon) {
			floatText = floatingText;
		}
		else {
			int monIndex = GetMonIndex(targetMon);
			floatText = floatingTextList[monIndex];
		}
		floatText.ShowText("-" + damage.ToString("0"), targetMon.transform.parent.GetComponent<RectTransform>().anchoredPosition + new Vector2(0, 100f), Color.red, false, 45, 0.8f, 40);
	}

	void ApplySkill(Skill skill, BattleMonster targetMon)
	{
		// The animation plays on the target's FX container, then the skill's initial damage lands,
		// then a sound matching the skill type plays.
		Transform fxContainer = GetFxContainer(targetMon);
		PlaySkillAnim(skill.damagePath, fxContainer);
		SkillAttack(skill.initalDamage, targetMon);

		//Play sound
		switch(skill.skillType) {
			case SkillType.Burn:
				SoundManager.Instance.PlaySkillFireSound();
				break;

			case SkillType.Burst:
				SoundManager.Instance.PlaySkillWaterSound();
				break;

			case SkillType.Slow:
				SoundManager.Instance.PlaySkillEarthSound();
				break;

			case SkillType.Confuse:
				SoundManager.Instance.PlaySkillAirSound();
				break;

			case SkillType.Stun:
				SoundManager.Instance.PlaySkillLightningSound();
				break;

			case SkillType.Paralyze:
				SoundManager.Instance.PlaySkillMagmaSound();
				break;

			case SkillType.Poison:
				SoundManager.Instance.PlaySkillGrassSound();
				break;

			case SkillType.Freeze:
				SoundManager.Instance.PlaySkillIceSound();
				break;
			
			case SkillType.Dark:
				SoundManager.Instance.PlaySkillDarkSound();
				break;
			
			case SkillType.Neutral:
				SoundManager.Instance.PlaySkillNeutralSound();
				break;
		}

		// The status effect is rolled separately from the damage, which always lands.
		if(GetChance(skill.effectChance)) {
			if(!string.IsNullOrEmpty(skill.effectPath)) {
				GetEffectIconManager(targetMon).ShowIcon(skill.effectPath);
			}

			switch(skill.skillType) {
				case SkillType.Burn:
					targetMon.AddBuff(BuffType.DamageOverTime, skill.effectValue, skill.effectDuration, skill.attackCount, skill.interval, skill.effectPath);
					break;
					
				case SkillType.Poison:
					targetMon.AddBuff(BuffType.DamageOverTimeStackable, skill.effectValue, skill.effectDuration, skill.attackCount, skill.interval, skill.effectPath);
					break;

				case SkillType.Slow:
					// On the opponent, the effect value slows the AI clock, e.g. 0.3 gives a time
					// scale of 0.7. On a player monster, the skill's attackCount becomes the tap
					// cycle that IsPlayerSlowed reads.
					if(targetMon == oppMon) {
						targetMon.AddBuff(BuffType.Slow ,skill.effectValue, skill.effectDuration, 0, 0, skill.effectPath);
						oppAi.SetTimeScale(1 - skill.effectValue);
					}
					else {
						targetMon.AddBuff(BuffType.Slow,skill.attackCount, skill.effectDuration, 0, 0, skill.effectPath);
					}
					break;

				case SkillType.Stun:
					targetMon.AddBuff(BuffType.Stun, skill.effectValue, skill.effectDuration, skill.attackCount, skill.interval, skill.effectPath);
					// Stun and Freeze both add a Stun buff; on the opponent they also pause the
					// AI, which OnOpponentBuffEnd resumes when the buff ends.
					if(targetMon == oppMon) {
						oppAi.PauseAI();
					}
					break;
					
				case SkillType.Freeze:
					//Freeze is the same as stun.
					targetMon.AddBuff(BuffType.Stun, skill.effectValue, skill.effectDuration, skill.attackCount, skill.interval, skill.effectPath);
					if(targetMon == oppMon) {
						oppAi.PauseAI();
					}
					break;

				case SkillType.Paralyze:
					targetMon.AddBuff(BuffType.Paralyze, skill.effectValue, skill.effectDuration, skill.attackCount, skill.interval, skill.effectPath);
					break;
					
				case SkillType.Confuse:
					targetMon.AddBuff(BuffType.Confuse, skill.effectValue, skill.effectDuration, skill.attackCount, skill.interval, skill.effectPath);
					break;
			}
		}
	}

	//Use skill of the casterMon
	void UseSkill(BattleMonster casterMon)
	{
		// A confused caster targets itself; otherwise the target is the monster on the other side.
		BattleMonster targetMon = casterMon.ContainsBuff(BuffType.Confuse) ? casterMon :
			GetOpponentMon(casterMon);
		ApplySkill(casterMon.Skill, targetMon);
	}

	Transform GetFxContainer(BattleMonster mon)
	{
		Transform container = null;
		// The opponent uses its single container; a player monster uses the container at its slot
		// index.
		if(mon == oppMon) {
			container = opponentFXContainer;
		}
		else {
			container = playerFXContainerList[GetMonIndex(mon)];
		}

		return container;
	}

	BattleMonster GetOpponentMon(BattleMonster mon)
	{
		// For any player monster this returns the opponent, and for the opponent it returns the
		// selected player monster.
		return mon == oppMon ? myMon : oppMon;
	}

	EffectIconManager GetEffectIconManager(BattleMonster mon)
	{
		EffectIconManager eim = null;
		if(mon == oppMon) {
			eim = oppEffectIcons;
		}
		else {
			eim = playerEffectIconList[GetMonIndex(mon)];
		}
		return eim;
	}

	void OnBuffEffect(BuffComponent buffCom)
	{
		// Damage-over-time ticks deal the buff's value as skill damage to the monster carrying the
		// buff.
		switch(buffCom.BuffType) {
			case BuffType.DamageOverTime:
			case BuffType.DamageOverTimeStackable:
				SkillAttack(buffCom.Value, buffCom.GetComponent<BattleMonster>());
				break;

			//Paralyze apply stun stoo.
			case BuffType.Paralyze:
				// Each Paralyze tick adds a Stun that lasts for the Paralyze buff's value, and
				// pauses the opponent AI when the opponent is the one paralyzed.
				BattleMonster monsterWithBuff = buffCom.GetComponent<BattleMonster>();
				monsterWithBuff.AddBuff(BuffType.Stun, 0, buffCom.Value, 0, 0, buffCom.EffectPath);
				if(monsterWithBuff == oppMon) {		//Pause the opponent move attack
					oppAi.PauseAI();
				}
				break;
		}
	}

	void OnOpponentBuffEnd(BuffComponent buffCom)
	{
		// Undoes what ApplySkill did to the AI: a stun ending resumes it, and a slow ending
		// restores normal speed.
		switch(buffCom.BuffType) {
			case BuffType.Stun:
				oppAi.ResumeAI();
				break;

			case BuffType.Slow:
				oppAi.SetTimeScale(1f);
				break;
		}

		// An effect icon is removed only if the buff has a path, which matches when ApplySkill
		// showed it.
		if(!string.IsNullOrEmpty(buffCom.EffectPath)) {
			GetEffectIconManager(buffCom.GetComponent<BattleMonster>()).RemoveIcon(buffCom.EffectPath);
		}
	}

	void OnPlayerBuffEnd(BuffComponent buffCom)
	{
		switch(buffCom.BuffType) {
			case BuffType.Slow:
				// Clears the slow tap counter, so the next tap is not held back by a cycle left
				// over from the ended buff.
				buffCom.GetComponent<CustomProperties>().SetInt("slowCount", 0);
				break;
		}
		if(!string.IsNullOrEmpty(buffCom.EffectPath)) {
			GetEffectIconManager(buffCom.GetComponent<BattleMonster>()).RemoveIcon(buffCom.EffectPath);
		}
	}

	#region Pause stuffs

	public void ButtonClick_Pause()
	{
		SoundManager.Instance.PlaySideButtonSound();
		goBlackScreen.SetActive(true);
		goPauseDialog.SetActive(true);
		PauseGame(true);
	}

	public void ButtonClick_Pause_Resume()
	{
		SoundManager.Instance.PlaySideButtonSound();
		goBlackScreen.SetActive(false);
		goPauseDialog.SetActive(false);
		PauseGame(false);
	}

	public void ButtonClick_Pause_Exit()
	{
		SoundManager.Instance.PlaySideButtonSound();
		// Time scale carries across scene loads, so it is restored before leaving.
		PauseGame(false);
		// Records which dungeon to return to before the world map loads.
		GlobalData.backToDungeonId = dungeonData.dungeonId;
		Application.LoadLevel("WorldMap");
	}

	void PauseGame(bool value)
	{
		// A scale of 0 freezes scaled time, which Time.time and Invoke delays depend on.
		Time.timeScale = value ? 0 : 1;
	}

	#endregion

	void InitAudio()
	{
		LoadSceneSounds();
		SoundManager.Instance.PlayBattleMusic();
	}

	void LoadSceneSounds()
	{
		// Loads the clips used by this scene by name before the battle music starts.
		SoundManager.Instance.LoadAudioClipByName("Battle BGM");
		SoundManager.Instance.LoadAudioClipByName("Tap");
		SoundManager.Instance.LoadAudioClipByName("Gold Pickup");
		SoundManager.Instance.LoadAudioClipByName("Diamond Pickup");
		SoundManager.Instance.LoadAudioClipByName("Item Pickup");
		SoundManager.Instance.LoadAudioClipByName("Potion Heal");
		SoundManager.Instance.LoadAudioClipByName("Enemy Dead");
		SoundManager.Instance.LoadAudioClipByName("Boss Dead");
		SoundManager.Instance.LoadAudioClipByName("Ability FIRE");
		SoundManager.Instance.LoadAudioClipByName("Ability AIR");
		SoundManager.Instance.LoadAudioClipByName("Ability EARTH");
		SoundManager.Instance.LoadAudioClipByName("Ability WATER");
		SoundManager.Instance.LoadAudioClipByName("Ability LIGHTNING");
		SoundManager.Instance.LoadAudioClipByName("Ability MAGMA");
		SoundManager.Instance.LoadAudioClipByName("Ability GRASS");
		SoundManager.Instance.LoadAudioClipByName("Ability ICE");
		SoundManager.Instance.LoadAudioClipByName("Ability NEUTRAL");
		SoundManager.Instance.LoadAudioClipByName("Ability DARK");
		SoundManager.Instance.LoadAudioClipByName("General Button");
	}

	//For tutorial
	public int GetTapCount()
	{
		return tapCount;
	}

	public int GetMonKilled()
	{
		return monKilled;
	}

	public BattleMonster GetMyMon()
	{
		return myMon;
	}

	public BattleMonster[] GetMyMonsters()
	{
		return myMonsters;
	}

	public bool CanCastSkill()
	{
		// Same readiness test as the power bar's skill-ready flag in InvalidateUI.
		return myPower.CurrentLevel >= myMon.Skill.reqPower && myMon.CanUseSkill();
	}

	public int GetCurrentPowerLevel()
	{
		return myPower.CurrentLevel;
	}

	public Sprite GetCurrentElementIcon()
	{
		// Needs a selected slot; selectedMonIndex is -1 before SetupPlayerMonster.
		return slotList[selectedMonIndex].elementIcon.sprite;
	}

	void PreloadSkillPrefabs()
	{
		// Each damage path is loaded once, whether it comes from a player monster's skill or an
		// opponent's skill. Player monsters without a skill and opponents with an empty skillId
		// are skipped.
		skillPrefabDic = new Dictionary<string, Object>();
		//From player's monster
		foreach(BattleMonster mon in myMonsters) {
			if(mon != null && mon.Skill != null && !skillPrefabDic.ContainsKey(mon.Skill.damagePath)) {
				skillPrefabDic.Add(mon.Skill.damagePath, Resources.Load(mon.Skill.damagePath));
			}
		}
		//From the oppoent's monster
		foreach(OpponentData oppData in dungeonData.opponentDataList) {
			if(!string.IsNullOrEmpty(oppData.skillId)) {
				string path = SkillManager.GetSkill(oppData.skillId).damagePath;
				if(!skillPrefabDic.ContainsKey(path)) {
					skillPrefabDic.Add(path, Resources.Load(path));
				}
			}
		}
	}

	void SendAnalytics()
	{
		// The weakness event is sent only if a strong element tap happened, and the flag is then
		// cleared.
		if(elementWeakness) {
			GooglePlayServiceController.Instance.GATrackEvent("Battle", "Elemental Weakness", "True", 1);
			elementWeakness = false;
		}

		if(isWin) {
			GooglePlayServiceController.Instance.GATrackEvent("Battle", "Finished Battle", "Win", 1);
			GooglePlayServiceController.Instance.GATrackEvent("Battle", "Skill Used", "Win", skillUsed);
		}
		else {
			GooglePlayServiceController.Instance.GATrackEvent("Battle", "Finished Battle", "Lose", 1);
			GooglePlayServiceController.Instance.GATrackEvent("Battle", "Skill Used", "Lose", skillUsed);
		}
	}

	void HandleBackButton()
	{
		// The back key does nothing during the tutorial.
		if(TutorialManager.TutorialProgress != (int)TutorialState.TUTORIAL_DONE) {
			return;
		}

		// Escape works on whichever screen is showing: the victory dialog first, then the lose
		// dialog, then the pause dialog, which it resumes; with none of them showing it opens the
		// pause menu.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(goResultVictory.activeSelf) {
				goResultVictory.GetComponent<ResultVictoryDialog>().ButtonClick_Back();
			}
			else if(goResultLose.activeSelf) {
				goResultLose.GetComponent<ResultLoseDialog>().ButtonClick_Back();
			}
			else if(goPauseDialog.activeSelf) {
				ButtonClick_Pause_Resume();
			}
			else {
				ButtonClick_Pause();
			}
		}
	}
}
