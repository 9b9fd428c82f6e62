/*
 * Fills the credit panel with a person's name, sprite and credit lines, or hides the text fields
 * for a null credit.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditDisplay : MonoBehaviour
{
    [SerializeField] private Text NameField;
    [SerializeField] private Image imageField;
    [SerializeField] private Text[] creditFields;

    public void SetCredit(GameCredit credit)
    {
        if (credit == null)
        {
            NameField.gameObject.SetActive(false);
            foreach (Text text in creditFields)
            {
                text.gameObject.SetActive(false);
            }
            return;
        }

        imageField.sprite = credit.CharacterSprite;

        NameField.gameObject.SetActive(true);
        NameField.text = credit.PersonName;

        // Each field shows the credit line at its index; with 4 fields and 2 lines, fields 2 and 3
        // are hidden, and lines past the last field are not shown.
        for(int i = 0; i < creditFields.Length; i++)
        {
            if(credit.Credits.Length > i)
            {
                creditFields[i].gameObject.SetActive(true);
                creditFields[i].text = credit.Credits[i];
            }
            else
            {
                creditFields[i].gameObject.SetActive(false);
            }
        }
    }

}
