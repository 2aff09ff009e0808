/*
 * Queues in-game messages and shows them on the HUD one at a time, in order. Update takes the head
 * of the queue, lets time build up, then removes it after two seconds and rebuilds the label. Add
 * only appends, so any message added during display waits its turn.
 */
using UnityEngine;
using System.Collections.Generic;

public class IngameMessageSystem : MonoBehaviour {

    public IngameMessageGUI p_IngameMessageGUI;
    IngameMessageGUI ingameMessageGUI;
    IngameMessage _actualIngameMessage;
    float _actualTime;

    List<IngameMessage> Messages = new List<IngameMessage>();

    void Update() {
        if (Messages.Count > 0) {
            if (_actualIngameMessage == null) {
                _actualIngameMessage = Messages[0];
                _actualTime = 0;

                RefreshGUI();
            } else if (_actualTime >= 2f) {
                _actualIngameMessage = null;
                Messages.RemoveAt(0);

                RefreshGUI();
            } else {
                _actualTime += Time.deltaTime;
            }
        }
    }

    public void Add(IngameMessage message) {
        Messages.Add(message);
    }

    public void RefreshGUI() {
        DestroyIngameMessageGUI();
        // Without a HUD nothing is drawn, but the message still times out and leaves the queue.
        if (CGame.menuLayer.hud != null && _actualIngameMessage != null) {
            ingameMessageGUI = Instantiate(p_IngameMessageGUI) as IngameMessageGUI;
            ingameMessageGUI.transform.parent = CGame.menuLayer.hud.transform;
            ingameMessageGUI.transform.localPosition = new Vector3(0, 340, -1);
            ingameMessageGUI.Init(_actualIngameMessage);
        }
    }

    public void DestroyIngameMessageGUI() {
        if (ingameMessageGUI != null)
            Destroy(ingameMessageGUI.gameObject);

        ingameMessageGUI = null;
    }
}


public class IngameMessage {

    public string Text;
    public Color32 Color;

    public IngameMessage(string text, Color32 c) {
        Text = text;
        Color = c;
    }

}
