/*
 * Player profile panel. Every time it is enabled, it refills the avatar, name, level, experience,
 * time played, tap count, and the favourite monster's model and details from UserData and
 * MonsterManager. Close, avatar and edit presses are passed to callbacks set by its owner. Edit
 * also registers UpdateInfo with the EditInfo dialog, so a saved name change refreshes the name
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerProfile : MonoBehaviour 
{
	public Image imgProfilePic;
    public Text txtPlayerName;
    public Text txtPlayerLevel;
    public Text txtPlayerExp;
    public Image imgPlayerExpBar;
    public Text txtTimePlayed;

    public Transform trnMonContainer;
    public Image imgMonElement;
    public Text txtMonName;
    public Text txtMonLevel;
    public Text txtMonOwned;

	public GameObject goMale;
	public GameObject goFemale;
	
    public Text txtTapCount;

	public EditInfo goEdit;

    public System.Action OnClose;
	public System.Action OnAvatarClick;
	public System.Action OnEditClick;

    public void ButtonClick_Close()
    {
        if (OnClose != null)
        {
			SoundManager.Instance.PlayCloseButtonSound();
            OnClose();
        }
    }

	public void ButtonClick_Avatar()
    {
        if (OnAvatarClick != null)
        {
            // No sound is played here, unlike close and edit.
            OnAvatarClick();
        }
    }

	public void ButtonClick_Edit(){
		if(OnEditClick != null){
			SoundManager.Instance.PlayMainButtonSound();
			// Registered on each press; AddOnEdit keeps only one copy.
			goEdit.AddOnEdit(UpdateInfo);
			OnEditClick();
		}
	}

    public void InvalidateAvatar()
    {
        // That one id shows the Facebook picture from GameSparksManager; any other id loads its
        // sprite from Resources using AvatarDatabase's image path.
        if (UserData.Instance.AvatarId != "fb0000")
        {
			imgProfilePic.sprite = Resources.Load<Sprite>(AvatarDatabase.Instance.GetAvatarData(UserData.Instance.AvatarId).imagePath);
        }
        else
        {
			imgProfilePic.sprite = GameSparksManager.Instance.GetMyFBPicture();
        }
    }
	#region PRIVATE METHODS
	void OnEnable()
	{
		InvalidateAvatar();
		txtPlayerName.text = UserData.Instance.PlayerName;
        txtPlayerLevel.text = UserData.Instance.Level.ToString();
        txtPlayerExp.text = UserData.Instance.Exp.ToString();
        // The float casts keep the fraction from truncating; for example, 45 of 180 fills a
        // quarter of the bar.
        imgPlayerExpBar.fillAmount = (float)UserData.Instance.Exp / (float)UserData.Instance.MaxExp;
        txtTimePlayed.text = FormatTimeSpan(ServerTimeCache.UtcNow - PlayerPrefsManager.GetFirstPlayTime());

        Monster fav = MonsterManager.Instance.GetFavouriteMonster();

        // The old model is removed before a new one is added, and the element, name and level
        // update even when the monster has no model path.
        ClearMon();
        if (!string.IsNullOrEmpty(fav.MonsterPath))
            (Instantiate(Resources.Load(fav.MonsterPath)) as GameObject).transform.SetParent(trnMonContainer, false);

        imgMonElement.sprite = ElementHelper.GetElementIconSprite(fav.ElementType);
        txtMonName.text = fav.MonsterName;
        txtMonLevel.text = fav.Level.ToString();
        txtMonOwned.text = MonsterManager.Instance.GetMonsterList().Count.ToString();

        txtTapCount.text = UserData.Instance.TapCount.ToString();



	}

    void ClearMon()
    {
        while (trnMonContainer.childCount > 0)
        {
            Transform child = trnMonContainer.GetChild(0);
            child.SetParent(null);
            // Detached first because Destroy is deferred to the end of the frame; without it the
            // loop would never see childCount drop.
            Destroy(child.gameObject);
        }
    }

    string FormatTimeSpan(System.TimeSpan timeSpan)
    {
        int min = timeSpan.Minutes;
        int hour = timeSpan.Hours;
        int day = timeSpan.Days;

        // Only days, hours and minutes are shown: 1 day, 2 hours, 5 minutes and 30 seconds prints
        // "1D 2H 5M".
        return day + "D " + hour + "H " + min + "M";
    }

    public void UpdateInfo(){
        txtPlayerName.text = UserData.Instance.PlayerName;
    }
	#endregion
}
