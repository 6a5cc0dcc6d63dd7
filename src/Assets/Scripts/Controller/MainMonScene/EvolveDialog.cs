/*
 * Drives the monster evolution dialog. Init shows a copy of the chosen monster's model, then
 * either builds one toggle per evolution target or shows the max-evolution panel when there are
 * none. Picking a toggle sets selectedMonType and rebuilds the material rows, and Confirm is
 * enabled only when every required amount is owned. Confirm spends the materials, evolves and
 * commits the monster, saves, swaps in the evolved model and raises OnEvolveMonster. Init builds
 * the dialog once per opening: isInited blocks repeat calls until ButtonClick_Close resets it and
 * clears the containers.
 */
using UnityEngine;
using ExtensionMethods;
using System;
using System.Collections.Generic;

using UnityEngine.UI;


public class EvolveDialog : MonoBehaviour
{
    public Transform tranMonContainer;
    public Button btnConfirm;

    public GameObject evolveUI;
    public GameObject evolveMax;
    public GameObject evolveSuccess;

    public GameObject elementToggle;        // Template
    public Transform elementContainer;      // Holder of toggle group

    public GameObject goMaterialReq;        // Template
    public Transform trnMaterialContainer;

    public Transform evolveContainer;       // Holder of evolve mon

    public Transform trnEvolveMonContainer;
    public Text txtEvolveMonName;
    public Image imgEvolveMonElement;
    public GameObject evolveEffect;

    public Text txtMonName;
    public Image imgElement;

    public RectTransform rtnMonContent;

    public GameObject pfbEvolveFX;

    public Action OnCloseButtonClick;
    public Action OnEvolveMonster;

    /// <summary>
    /// Evolution targets for the current monster; the index stored on each toggle points into this
    /// list.
    /// </summary>
    List<MonsterType> evolveList;
    MonsterType selectedMonType;
    Monster targetMonster;
    GameObject targetMonObj;

    List<GameObject> toggleList;

    /// <summary>
    /// Set by Init and cleared by ButtonClick_Close, so Init calls made while the dialog is already
    /// built do nothing.
    /// </summary>
    bool isInited = false;


    void Awake()
    {
        // Both templates are detached from the hierarchy so they stay out of any container that
        // ClearChildren empties and serve only as sources for Instantiate.
        elementToggle.transform.SetParent(null, false);
        goMaterialReq.transform.SetParent(null, false);
    }

    public void ButtonClick_Close()
    {
        SoundManager.Instance.PlaySideButtonSound();

        // Reset before the containers are cleared so the next Init rebuilds the dialog for
        // whichever monster it is given.
        isInited = false;
        tranMonContainer.ClearChildren();
        elementContainer.ClearChildren();
        trnEvolveMonContainer.ClearChildren();

        if (OnCloseButtonClick != null) OnCloseButtonClick(); 
    }

    public void ButtonConfirm_Click()
    {
        SoundManager.Instance.PlaySideButtonSound();

        // Confirm is only interactable after InvalidateMaterialList found enough of every
        // material, so the deduction follows that check; the monster is evolved and committed
        // before the save so the saved data holds the new form.
        DeductMaterials(selectedMonType.materialList);

        targetMonster.Evolve(selectedMonType);
        MonsterManager.Instance.CommitMonster(targetMonster);

        PlayerPrefsManager.SaveModifiedData(null, true);

        // The old model copy is destroyed and the evolved form is loaded from the monster's
        // MonsterPath, which now reflects the evolution.
        Destroy(targetMonObj);
        GameObject evolvedMonObj = Instantiate(Resources.Load(targetMonster.MonsterPath)) as GameObject;
        evolvedMonObj.transform.SetParent(trnEvolveMonContainer, false);

        txtEvolveMonName.text = targetMonster.MonsterName;
        imgEvolveMonElement.sprite = ElementHelper.GetElementIconSprite(targetMonster.ElementType);

        PlayEvolveAnim();

		// Raised after Evolve so the listener sees the new form; MainMonScene uses it to rebuild
		// the scene slot.
		if (OnEvolveMonster != null) OnEvolveMonster();

		evolveUI.SetActive(false);
		evolveSuccess.SetActive(true);

        SoundManager.Instance.PlayEvolveSound();

		// Only when the stored tier value for this monster is 0, the time difference between
		// server time and creation time is stored as an int, so 5.9 becomes 5, and it is also
		// sent, cast to long, as an analytics duration event labelled with the tier.
		if (PlayerPrefsManager.GetMonsterTierValue(targetMonster) == 0)
		{
			double hour = GooglePlayServiceController.Instance.GetTimeDifference(ServerTimeCache.UtcNow, targetMonster.CreationTime);

			PlayerPrefsManager.SetMonsterTierValue(targetMonster, (int)hour);

			print("Total evolve time: " + hour + " :: TargetMonsterTier: " + targetMonster.Tier);
			GooglePlayServiceController.Instance.GATrackEvent("Duration", "Evolve Tier", "Tier " + targetMonster.Tier, (long)hour);
		}
    }

    void DeductMaterials(ItemData[] materialList)
    {
        // Each entry removes amount units of the item type looked up from itemTypeId.
        foreach (ItemData data in materialList)
        {
            ItemManager.DeductItem(ItemDatabase.GetItemType(data.itemTypeId), data.amount);
        }
    }

    void PlayEvolveAnim()
    {
        evolveEffect.SetActive(true);

        // Instantiate evolve bubble effect
        GameObject evolveBubbleFX = Instantiate(pfbEvolveFX);
        evolveBubbleFX.transform.SetParent(evolveContainer, false);
    }

    public void Init(Monster mon, GameObject monObj)
    {
        if (isInited) return;
        isInited = true;

        targetMonster = mon;

        // number magic
        rtnMonContent.anchoredPosition = (mon.Tier < 2) ? Vector2.zero : new Vector2(-180.0F, -182.0F);
        

        // A separate copy of the model is loaded from MonsterPath into this dialog's own
        // container.
        targetMonObj = Instantiate(Resources.Load(mon.MonsterPath)) as GameObject;
        targetMonObj.transform.SetParent(tranMonContainer, false);

        txtMonName.text = mon.MonsterName;
        imgElement.sprite = ElementHelper.GetElementIconSprite(mon.ElementType);

        /** init evolve list **/
        evolveList = MonsterDatabase.GetEvolveMonsterTypes(mon.TypeId);
        // An empty list means there is no further form, so only the max panel is shown and no
        // toggles are built.
        if (evolveList.Count > 0)
        {
            evolveUI.SetActive(true);
            evolveMax.SetActive(false);

            InitEvolve();
        }
        else
        {
            evolveUI.SetActive(false);
            evolveMax.SetActive(true);
        }

        evolveSuccess.SetActive(false);
        evolveEffect.SetActive(false);
    }

    void InitEvolve()
    {
        // Below tier 2 the toggles keep normal scale and show element icons; higher tiers double
        // the scale, hide the icons and replace any existing PositionAdjuster with a new vertical
        // one.
        if (targetMonster.Tier < 2)
        {
            // Tweak element position
            elementContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0F, -30.0F);
            elementContainer.localScale = new Vector3(1.0F, 1.0F, 1.0F);
        }
        else
        {
            elementContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(190.0F, 112.0F);
            elementContainer.localScale = new Vector3(2.0F, 2.0F, 1.0F);

            PositionAdjuster posAdjust = elementContainer.GetComponent<PositionAdjuster>();
            if (posAdjust != null)
            { Destroy(posAdjust); }

            posAdjust = elementContainer.gameObject.AddComponent<PositionAdjuster>();
            posAdjust.orientation = Orientation.Vertical;
            posAdjust.pos_4_3 = 112.0F;
            posAdjust.pos_16_9 = 300.0F;

            posAdjust.fixedSideLength = 768.0F; // Mon size is adjusted to fit this length and height ratio
        }

        int i=0;
        toggleList = new List<GameObject>();

        // Each toggle records its position i in evolveList, so the index read back on selection
        // maps to the same target.
        foreach (MonsterType monType in evolveList)
        {
            GameObject toggle = Instantiate(elementToggle);
            toggle.transform.SetParent(elementContainer, false);

            GameObject elementIcon = toggle.transform.Find("Selection/Icon").gameObject;


            if (targetMonster.Tier < 2)
            {
                elementIcon.SetActive(true);
                elementIcon.GetComponent<Image>().sprite = ElementHelper.GetElementIconSprite(monType.element);
            }
            else
            {
                elementIcon.SetActive(false);
            }
            

            toggle.AddComponent<CustomProperties>().SetInt("index", i);
            toggle.GetComponent<ToggleExt>().AddSelectListener(OnSelect_Toggle);


            Sprite silhouetteSp = Resources.Load<Sprite>(monType.silhouettePath);

            Image silhouetteImg = toggle.transform.Find("Selection/silhouette").GetComponent<Image>();
            silhouetteImg.sprite = silhouetteSp;
            silhouetteImg.SetNativeSize();

            i++;

            // track it
            toggleList.Add(toggle);
        }

        // open first toggle
        SelectToggle(0);
        // SelectToggle(0) fills the material list directly, and the first toggle is switched on so
        // the visible state matches; Init calls this only with a non-empty evolveList, so child 0
        // exists.
        elementContainer.GetChild(0).GetComponent<Toggle>().isOn = true;
    }

    void OnSelect_Toggle(GameObject target)
    {
        SoundManager.Instance.PlaySideButtonSound();

        int index = target.GetComponent<CustomProperties>().GetInt("index");
        SelectToggle(index);
    }

    void SelectToggle(int index)
    {
        selectedMonType = evolveList[index];
        InvalidateMaterialList();
    }

    void InvalidateMaterialList()
    {
        bool bEnoughMaterial = true;
        // Rows are rebuilt from scratch on every selection; an empty material list leaves the
        // button enabled.
        trnMaterialContainer.ClearChildren();

        foreach (ItemData data in selectedMonType.materialList)
        {
            ItemType type = ItemDatabase.GetItemType(data.itemTypeId);

            GameObject go = Instantiate(goMaterialReq);
            go.transform.SetParent(trnMaterialContainer, false);

            Image rarityFrame = go.transform.Find("RarityFrame").GetComponent<Image>();
            rarityFrame.color = RarityHelper.GetRarityColor(type.rarity);

            Sprite sp = ResourcesManager.GetSprite(type.path);

            Image img = go.transform.Find("RarityFrame/BlackFrame/MaterialFrame/Image").GetComponent<Image>();
            img.sprite = sp;

            // Scale icon to fit container
            float width_ratio = img.rectTransform.sizeDelta.x/sp.rect.width;
            float height_ratio = img.rectTransform.sizeDelta.y/sp.rect.height;

            // The smaller ratio keeps the whole sprite inside the frame: a 100x100 frame and a
            // 200x50 sprite give 0.5 and 2, so 0.5 is used.
            float scaleRatio = (width_ratio) < height_ratio ? width_ratio : height_ratio;

            img.rectTransform.localScale = new Vector3(scaleRatio, scaleRatio, 1.0F);

            // SetNativeSize then resets the size to the sprite's own 200x50, which the 0.5 scale
            // displays as 100x25.
            img.SetNativeSize();
            /***********************/

            Item item = ItemManager.GetItem(type);
            // A missing item counts as 0 owned, so any requirement for it shows in red and
            // disables Confirm.
            int has = (item == null) ? 0 : item.amount;

            int req = data.amount;

            Text text = go.transform.Find("Amount/Text").GetComponent<Text>();
            text.text = has + "/" + req;

            text.color = (has < req) ? Color.red : Color.white;

            // evolve is only allowed if there is enough material
            if (has < req) bEnoughMaterial = false;
        }

        btnConfirm.interactable = bEnoughMaterial;
    }
}
