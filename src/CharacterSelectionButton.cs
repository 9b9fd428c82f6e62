/*
 * Shows one character's sprite and level as a button. A click moves that character between the
 * sender's available list and the selected mission, then asks the GUI to redraw the character
 * lists and the success probability.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectionButton : MonoBehaviour
{
    [SerializeField] Image characterRep;
    [SerializeField] Text characterLevel;

    NightMissionSender sender;
    CharacterBehaviour myCharacter;

    NightMissionGUI gUI;

    // Start is called before the first frame update
    void Start()
    {
        sender = FindObjectOfType<NightMissionSender>();
        gUI = FindObjectOfType<NightMissionGUI>();
    }

    public void SetupButton(CharacterBehaviour character)
    {
        myCharacter = character;
        // First() throws unless the character has a child SpriteRenderer named exactly "Sprite".
        characterRep.sprite = character.GetComponentsInChildren<SpriteRenderer>().Where(t => t.name == "Sprite").First().sprite;
        characterLevel.text = character.Character.Stats.Level.ToString();

        GetComponentInChildren<UnityEngine.UI.Button>().onClick.AddListener(()=> selectMyCharacter());
    }

    void selectMyCharacter()
    {
        // If the character is still in the available list, the click adds it. Otherwise the click
        // treats it as assigned and removes it.
        if (sender.AvailableCharacters.Contains(myCharacter))
        {
            sender.AddCharacter(myCharacter);
        }
        else
        {
            sender.RemoveCharacter(myCharacter);
        }

        gUI.UpdateCharacters();
        gUI.UpdateProbability();
    }
}
