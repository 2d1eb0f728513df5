/*
 * Shows a character's traits text and opens its guide link. SetDesc builds the label from the
 * character's name and play-guide lines and keeps the link; OnClickWikiButton opens that link only
 * after the language, matchmaking and empty-link checks pass.
 */
using Sw.Lobby.Localization;
using System.Text;
using UnityEngine;

public class CharacterDescItem : MonoBehaviour
{
    private UILabel label;
    private string buttonUrl;

    private void Awake()
    {
        this.Init();
    }

    public void Init()
    {
        this.label = this.transform.Bind<UILabel>("Label");
        this.buttonUrl = string.Empty;
    }

    public void SetDesc(CharacterClassData characterClassData)
    {
        this.SetDescLabel(characterClassData);
        this.buttonUrl = characterClassData.GuideLink;
    }

    /// <summary>
    /// The text is a header line, then a blank line, then one line per guide entry; e.g. entries
    /// "A" and "B" give "header\n\nA\nB".
    /// </summary>
    private void SetDescLabel(CharacterClassData characterClassData)
    {
        StringBuilder stb = new StringBuilder();

        stb.Append(Korean.ReplaceJosa(LocalizationDB.StringFormat("{0}의 특성", characterClassData.Name)));
        stb.Append('\n');

        string[] guide_play = characterClassData.Guide_play;

        for (int i = 0; i < guide_play.Length; i++)
        {
            stb.Append('\n');
            stb.Append(guide_play[i]);
        }
        
        this.label.text = stb.ToString();
    }

    /// <summary>
    /// Checks in order: Japanese shows a not-ready warning, a running match search shows the
    /// blocking pop-up, and a missing link shows a warning; only then is the browser opened.
    /// </summary>
    public void OnClickWikiButton()
    {
        if(LocalizationDB.language == SupportLanguage.Japanese)
        {
            PopUpControl.inst.Warning(LocalizationDB.Dynamic("준비중입니다"));
            return;
        }

        if (Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
        {
            Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
            return;
        }

        if (string.IsNullOrEmpty(this.buttonUrl))
        {
            PopUpControl.inst.Warning(LocalizationDB.Dynamic("URL이 존재하지 않거나 \\n 올바르지 않습니다."));
            return;
        }

        Application.OpenURL(this.buttonUrl);
        return;
    }
}
