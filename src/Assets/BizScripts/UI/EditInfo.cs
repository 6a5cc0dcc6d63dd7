/*
 * Name-change dialog. Confirm checks the entered name and runs a profanity filter. If the player
 * has at least editCost diamonds, it asks for confirmation, then sets the name, deducts the cost,
 * saves and reports success. Once the success message is dismissed, it calls the OnEdit callbacks
 * and hides itself. Handlers are bound in OnEnable, and callers register OnEdit through AddOnEdit
 * and assign OnClose.
 */
using UnityEngine;
using UnityEngine.UI;
public class EditInfo : MonoBehaviour {
    [SerializeField]
    InputField nameInputfield;
    [SerializeField]
    GameObject nameErrorTxt;
    [SerializeField]
    Button femaleBtn;
    [SerializeField]
    GameObject femaleSelection;
    [SerializeField]
    Button maleBtn;
    [SerializeField]
    GameObject maleSelection;
    [SerializeField]
    Button confirmationBtn;
    [SerializeField]
    Button closeBtn;
    
    private System.Action OnEdit;
    public System.Action OnClose;
    
    void OnEnable(){
        nameInputfield.text = string.Empty;
        nameErrorTxt.GetComponent<Text>().text = "Please fill up 3-15 characters.";
        // Clearing before adding means re-enabling the dialog never binds the handlers twice.
        confirmationBtn.onClick.RemoveAllListeners();
        confirmationBtn.onClick.AddListener(ButtonClick_Confirm);

        closeBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.AddListener(ButtonClick_Close);
    }

    void ButtonClick_Confirm(){
        // Accepts any non-empty name of three or more characters.
        if(!string.IsNullOrEmpty(nameInputfield.text) && nameInputfield.text.Length >= 3){
            ProfanityFilter profanityFilter = new ProfanityFilter();
            if(profanityFilter.containsBadWord(nameInputfield.text)){
                nameErrorTxt.GetComponent<Text>().text = "Your name is not appropriate. Please try again.";
                return;
            }

            if(UserData.Instance.Diamond >= editCost){
                MessageDialog.ShowOption("This will cost <color=red>" + editCost + "</color> diamonds. Are you sure you want to proceed?",()=>{
						// The name and diamonds change in memory first, then SaveModifiedData runs
						// with true as its second argument.
						UserData.Instance.PlayerName = nameInputfield.text;
                        UserData.Instance.Diamond-= editCost;
                        PlayerPrefsManager.SaveModifiedData(()=>{
                            MessageDialog.ShowMessage("Player info updated.",()=>{
                                // Called without a null check, so a callback must already be
                                // registered through AddOnEdit.
                                OnEdit();
                                this.gameObject.SetActive(false);
                            },null);
                        },true);
                },()=>{
                },null);
            }
            else{
                MessageDialog.ShowMessage("Insufficient diamond.",null,null);
            }

        }
        else{
            nameErrorTxt.GetComponent<Text>().text = "Please input 3 to 15 alphanumeric characters.";
        }
    }

    void ButtonClick_Close(){
        // Also called directly, so OnClose must be assigned before the close button is used.
        OnClose();
    }

    public void AddOnEdit(System.Action _callback){
        if(_callback == null) return;
        // Removing before adding keeps a single copy of the same callback, however often it is
        // registered.
        OnEdit -= _callback;
        OnEdit += _callback;
    }

    
    private const int editCost = 10;
}
