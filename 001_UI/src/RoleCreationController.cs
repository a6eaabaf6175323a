/*
 * Runs the two-step role creation screen: role selection is shown first, and the next button swaps
 * it for the army name input, which starts with a random name. On start, the name has its symbols
 * stripped and goes through the bad-word filter. If no word is flagged, the name and the selected
 * hero id go to the server. On success, the InCreateRole status is cleared and the parent
 * LoginController enters the game.
 */
using Common;
using UnityEngine;

public class RoleCreationController : MonoBehaviour
{
    public UIInput InputArmyName;
    public GameObject GoArmyInput;
    public GameObject GoSelectRole;

    public RoleItemsController RolesController;

    private void Awake()
    {
        GoSelectRole.SetActive(true);
        GoArmyInput.SetActive(false);

        // Filled in Awake, so the input already holds a suggestion when the name step appears.
        InputArmyName.text = GetRandomName();
    }

    private void Start()
    {
    }

    private void OnNextBtnClick()
    {
        GoArmyInput.SetActive(true);
        GoSelectRole.SetActive(false);
        DataTracking.SendTrackingEvent("选角色完成",TrackingParam.跟踪3级,TrackingModule.跟踪);
        DataTracking.SendBtnClickEvent("下一步");
    }

    private void OnRandomBtnClick()
    {
        InputArmyName.text = GetRandomName();
    }

    private void OnGameStartClick()
    {
        var name = NGUITools.StripSymbols(InputArmyName.text);
        // The check below relies on this call filling IllegalWords for the stripped name.
        FilterWord.BadWordFilter.Filter(name, '*');
        if (FilterWord.BadWordFilter.IllegalWords != null
            && FilterWord.BadWordFilter.IllegalWords.Count > 0)
        {
            MessageBox.PopupMessage("包含禁用字符, 请重新输入");
            return;
        }
        Waiting.Display();
        var heroId = RolesController.SelectedRoleId;
        RemoteClient.Instance.CreateRole(
            InputArmyName.text,
            heroId,
            result =>
            {
				DataTracking.SendBtnClickEvent("创建军团并开始");
                // The waiting indicator is removed before the result is checked, so it also clears
                // on failure.
                Waiting.RemoveAll();
                if (result.IsSuccess)
                {
                    DataTracking.SendTrackingEvent("命名完成",TrackingParam.跟踪3级,TrackingModule.跟踪);
                    Resources.UnloadUnusedAssets();
                    if (GlobalData.InStatus(GlobalData.GameStatus.InCreateRole))
                    {
                        // XOR clears the flag only because InStatus has just confirmed that it is
                        // set; without the check, it would set the flag instead.
                        GlobalData.Status ^= GlobalData.GameStatus.InCreateRole;
                    }
                    gameObject.GetComponentInParent<UI.Login.LoginController>().EnterGame();
                }
            });
    }

    private string GetRandomName()
    {
        var firstNames = ConfigUtil.GetConfig<string>("main/userRandomFirstName");
        var lastNames = ConfigUtil.GetConfig<string>("main/userRandomLastName");
        var fNames = firstNames.Split(',');
        var lNames = lastNames.Split(',');
        // Random.Range with ints excludes its upper bound, so any entry can be picked: first names
        // "a,b" and last name "c" give "a·c" or "b·c".
        return string.Format("{0}·{1}", fNames[Random.Range(0, fNames.Length)], lNames[Random.Range(0, lNames.Length)]);
    }
}
