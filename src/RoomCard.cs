/*
 * Fills a room choice card with the room's icon, name, description and a cost split into tools,
 * parts and food.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RoomCard : AbstractCardRepresentation
{
    public RoomDefinition Definition { get; set; }

    [SerializeField]
    private TMPro.TextMeshProUGUI descriptionField;

    [SerializeField]
    protected Image coloredBackground;

    [SerializeField]
    protected Image shadowBackground;

    [SerializeField]
    private GameObject toolsObject;

    [SerializeField]
    private GameObject scrapObject;

    [SerializeField]
    private GameObject foodObject;

    [SerializeField]
    private TMPro.TextMeshProUGUI toolsText;

    [SerializeField]
    private TMPro.TextMeshProUGUI scrapText;

    [SerializeField]
    private TMPro.TextMeshProUGUI foodText;

    public GameBalance.GameEconomyAmount Cost { get; set; }

    public void SetRoom(RoomDefinition def, GameBalance.GameEconomyAmount cost)
    {
        this.Definition = def;
        this.Cost = cost;

        this.missionImageField.sprite = def.Icon;
        this.missionImageField.SetNativeSize();

        // The same icon is used for the shadow image behind the main one.
        this.shadowBackground.sprite = def.Icon;
        this.shadowBackground.SetNativeSize();

        this.missionTitleField.text = this.Definition.Name;
        this.descriptionField.text = this.Definition.Description;

        // Only amounts above zero show their row; the text is written for all three anyway. Parts
        // are shown in the scrap row.
        toolsObject.SetActive(Cost.Tools > 0);
        scrapObject.SetActive(Cost.Parts > 0);
        foodObject.SetActive(Cost.Food > 0);

        toolsText.text = Cost.Tools.ToString();
        scrapText.text = Cost.Parts.ToString();
        foodText.text = Cost.Food.ToString();
    }
}
