/*
 * Start menu that empties the stored "Player Name" on Start, then offers a 25-character name
 * field, a START button that stores the name and loads scene 1, and a View Scores button that
 * loads scene 5.
 */
using System;
using UnityEngine;

[Serializable]
public class StartScript : MonoBehaviour
{
    public GUISkin style;
    public string textfield;

    public StartScript()
    {
        this.textfield = "Enter name";
    }

    public virtual void Main()
    {
    }

    public virtual void OnGUI()
    {
        GUI.skin = this.style;
        int x = Screen.width / 2 - 150;
        int y = Screen.height / 2 - 25;
        this.textfield = GUI.TextField(new Rect(x, y - 30, 300f, 50f), this.textfield, 25);
        if (GUI.Button(new Rect(x, y + 30, 300f, 50f), "START"))
        {
            // The placeholder or any name under two characters becomes "Anon", e.g. "J" is stored
            // as "Anon".
            if ((this.textfield == "Enter name") || (this.textfield.Length < 2))
            {
                this.textfield = "Anon";
            }
            PlayerPrefs.SetString("Player Name", this.textfield);
            Application.LoadLevel(1);
        }
        if (GUI.Button(new Rect(x, y + 120, 300f, 50f), "View Scores"))
        {
            Application.LoadLevel(5);
        }
    }

    public virtual void Start()
    {
        // Emptying the key at menu start keeps no earlier player's name until START stores a new
        // one.
        PlayerPrefs.SetString("Player Name", string.Empty);
    }

    public virtual void Update()
    {
    }
}
