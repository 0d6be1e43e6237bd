/*
 * Builds a modal reward dialog from a Resources prefab, fills its title, description, gold and
 * experience texts, and pauses the app. Each button runs its optional handler and then Close,
 * which removes the canvas from UIManager, clears the pause and destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class GTADialogWindow : MonoBehaviour {
    public Button acceptButton;
    public Button discardButton;
    public Text expText;
    public Text goldText;
    public Text titleText;
    public Text descrText;

    public delegate void AcceptHadler();
    public delegate void DiscardHandler();

    public static GTADialogWindow Show(string title, string descr, int goldAward, int xpAward, AcceptHadler OnAccept = null, DiscardHandler OnDiscard = null) {
        GTADialogWindow sPrefab = Resources.Load<GTADialogWindow>("GTADialogWindow");
        GTADialogWindow sNewDialog = Instantiate(sPrefab);
        
        UIManager.SetToFront(sNewDialog.GetComponent<Canvas>());

        // The scale is reset to one, and the dialog is moved last among its siblings so it draws
        // above them.
        sNewDialog.transform.localScale = Vector3.one;
        sNewDialog.transform.SetAsLastSibling();
        // A button is shown only when its handler is given; with neither, accept is shown so the
        // dialog can still close.
        sNewDialog.discardButton.gameObject.SetActive(OnDiscard != null);
        sNewDialog.acceptButton.gameObject.SetActive(OnAccept != null || OnDiscard == null);
        sNewDialog.acceptButton.onClick.AddListener(() => {
            // The handler runs before Close, so the app is still paused while it runs.
            OnAccept?.Invoke();
            sNewDialog.Close();
        });
        sNewDialog.discardButton.onClick.AddListener(() => {
            OnDiscard?.Invoke();
            sNewDialog.Close();
        });

        sNewDialog.descrText.text = descr;
        sNewDialog.titleText.text = title;
        sNewDialog.goldText.text = goldAward.ToString();
        sNewDialog.expText.text = xpAward.ToString();
        AppInfo.Instance.Pause = true;
        return sNewDialog;
    }

    void Update() {
        // Pause is set again every frame, so anything that clears it while the dialog is open is
        // overridden until Close.
        AppInfo.Instance.Pause = true;
    }
    void Close() {
        UIManager.Remove(GetComponent<Canvas>());
        AppInfo.Instance.Pause = false;
        Destroy(gameObject);
    }
   
}
