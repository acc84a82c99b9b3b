/*
 * A star-rating dialog. show resets all toggles, wires the buttons and toggle listeners, and opens
 * the rating view. Choosing a star lights it and every star before it and shows its label.
 * Submitting with four or more stars opens the store page, and any rating then shows the thanks
 * view and marks RatingMe in PlayerPrefs. Every close button removes all listeners and destroys
 * the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RatingPanel : MonoBehaviour
{
    [SerializeField]
    Button btnLater, btnSubmit, btnThanks, btnTouchOut;
    public Text txtRateContent;
    public GameObject ratePanel, thanksPanel;

    [SerializeField]
    List<Toggle> lstTogleStar;

    public List<string> lstContent = new List<string>
    { "Hated it", "Disliked it", "It's ok", "Liked it", "Loved it" };

    int numStarSelected;

    public void show()
    {
        // Toggles are cleared before listeners are added, so this reset does not fire showStar.
        for (int i = 0; i < lstTogleStar.Count; i++)
        {
            lstTogleStar[i].isOn = false;
        }

        btnLater.gameObject.SetActive(true);
        addTogleEvent();
        btnLater.onClick.AddListener(closeRatingPanel);
        btnThanks.onClick.AddListener(closeRatingPanel);
        btnTouchOut.onClick.AddListener(closeRatingPanel);
        btnSubmit.onClick.AddListener(rateOnStore);
        ratePanel.gameObject.SetActive(true);
        thanksPanel.gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    void addTogleEvent()
    {
        for (int i = 0; i < lstTogleStar.Count; i++)
        {
            int index = i;
            lstTogleStar[i].onValueChanged.AddListener(delegate (bool value)
            { showStar(index); });
        }
    }

    void removeTogleEvent()
    {
        for (int i = 0; i < lstTogleStar.Count; i++)
        {
            lstTogleStar[i].onValueChanged.RemoveAllListeners();
        }
    }

    void showStar(int index)
    {
        // Listeners are removed while isOn is set so those changes do not re-enter showStar
        // through onValueChanged, then they are added back.
        removeTogleEvent();
        for (int i = 0; i < lstTogleStar.Count; i++)
        {
            // For example, tapping the third toggle (index 2) turns on 0 to 2, turns off 3 and 4,
            // shows "It's ok" and stores 3 stars.
            lstTogleStar[i].isOn = i <= index;
        }
        txtRateContent.text = lstContent[index];
        numStarSelected = index + 1;
        addTogleEvent();
    }

    void rateOnStore()
    {
        if (numStarSelected > 0)
        {
            if (numStarSelected >= 4)
            {
                moveToStore();
            }
            showThanks();
        }
        else
        {
            // Submitting with no star chosen keeps the dialog open and asks for a selection in red
            // text.
            txtRateContent.text = "<color=#FF7575>Please Select Star</color>";
        }
    }

    void showThanks()
    {
        PlayerPrefs.SetInt("RatingMe", 1);
        ratePanel.gameObject.SetActive(false);
        thanksPanel.gameObject.SetActive(true);
    }

    public void moveToStore()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }

    void closeRatingPanel()
    {
        removeTogleEvent();
        btnSubmit.onClick.RemoveAllListeners();
        btnLater.onClick.RemoveAllListeners();
        btnThanks.onClick.RemoveAllListeners();
        btnTouchOut.onClick.RemoveAllListeners();
        Destroy(gameObject);
    }
}
