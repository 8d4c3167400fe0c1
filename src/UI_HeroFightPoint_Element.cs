/*
 * Shows a hero's fight point value as plain text on one label.
 */
using UnityEngine;

public class UI_HeroFightPoint_Element : MonoBehaviour
{
    public UILabel fightPointValueLabel;

    public void SetFightPoint(int value)
    {
        fightPointValueLabel.text = value.ToString();
    }

}
