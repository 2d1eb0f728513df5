/*
 * Shows low and high values for attack, defence, health and stamina in three labels. Init writes
 * the fixed row names once; the value labels are rebuilt from float arrays, with rows three
 * newlines apart so values line up with their names.
 */
using Sw.Lobby.Localization;
using System.Text;
using UnityEngine;

public class CharacterStatItem : MonoBehaviour
{
    private UILabel lowValues;
    private UILabel highValues;

    private void Awake()
    {
        this.Init();
    }

    public void Init()
    {
        this.lowValues = this.transform.Bind<UILabel>("LowValues");
        this.highValues = this.transform.Bind<UILabel>("HighValues");

        var column = this.transform.Bind<UILabel>("Column");
        // The three newlines between names must match the separator BuildStatText puts between
        // values, or the rows no longer line up.
        column.text = string.Format("{0}\n\n\n{1}\n\n\n{2}\n\n\n{3}",
            LocalizationDB.Dynamic("공격력"),
            LocalizationDB.Dynamic("방어력"),
            LocalizationDB.Dynamic("체력"),
            LocalizationDB.Dynamic("스테미너")
        );
    }

    public void SetStatLables(float[] lowStatArray, float[] highStatArray)
    {
        this.SetLowStatLabel(lowStatArray);
        this.SetHighStatLabel(highStatArray);
    }

    public void SetLowStatLabel(float[] lowStatArray)
    {
        this.lowValues.text = this.BuildStatText(lowStatArray);
    }

    public void SetHighStatLabel(float[] highStatArray)
    {
        this.highValues.text = this.BuildStatText(highStatArray);
    }

    public void ClearStatLabel()
    {
        this.lowValues.text = string.Empty;
        this.highValues.text = string.Empty;
    }

    /// <summary>
    /// Null or empty arrays give an empty label; otherwise values are joined by three newlines,
    /// e.g. [10, 5] gives "10\n\n\n5".
    /// </summary>
    private string BuildStatText(float[] statArray)
    {
        if (statArray == null || statArray.Length <= 0)
        {
            return string.Empty;
        }

        StringBuilder stb = new StringBuilder();

        stb.Append(statArray[0]);

        for (int i = 1; i < statArray.Length; i++)
        {
            stb.AppendFormat("\n\n\n{0}", statArray[i]);
        }

        return stb.ToString();
    }
}
