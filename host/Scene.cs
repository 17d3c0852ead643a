using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the scene's objects with the client's components and the values a scene file would give
/// them in the inspector. Prefabs the code looks a component up on carry that component; art and
/// everything else are blank placeholders.
/// </summary>
public static class Scene
{
    public static GameObject Build()
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        GameObject record = new GameObject("Record");
        record.AddComponent<GameProcComponent>();
        record.AddComponent<GameResultComponent>();

        GameObject canvas = new GameObject("Canvas");
        MainCanvas mainCanvas = canvas.AddComponent<MainCanvas>();
        mainCanvas.videoPanel = Prefab<VideoPanel>("VideoPanel");
        mainCanvas.videoPanel.GetComponent<VideoPanel>().rawImage = mainCanvas.videoPanel.AddComponent<UITexture>();
        mainCanvas.videoPanel2019 = Prefab<VideoPanel2019>("VideoPanel2019");
        mainCanvas.videoPanelOptimized = Prefab<VideoPanelOptimized>("VideoPanelOptimized");
        mainCanvas.videoPanelOptimized.GetComponent<VideoPanelOptimized>().img = mainCanvas.videoPanelOptimized.AddComponent<UITexture>();
        mainCanvas.videoPanelSumulator = Prefab("VideoPanelSimulator");
        mainCanvas.prefGMGround = Prefab("GMGround");
        canvas.AddComponent<UIManager>().mainCanvas = canvas;
        canvas.AddComponent<UILoginManager>();

        LoginWidget login = Child(canvas, "LoginWidget").AddComponent<LoginWidget>();
        login.btnLogin = Child(login.gameObject, "BtnLogin").AddComponent<UIButton>();
        login.labelLogin = Child(login.btnLogin.gameObject, "Label").AddComponent<UILabel>();
        login.labelLogin.text = "Login";
        login.dropRobotID = Child(login.gameObject, "DropRobotID").AddComponent<UIPopupList>();
        login.dropRobotID.items = new List<string>
        {
            "Red 1", "Red 2", "Red 3", "Red 4", "Red 5", "Red 6",
            "Blue 1", "Blue 2", "Blue 3", "Blue 4", "Blue 5", "Blue 6",
        };
        login.popRobotId = Child(login.dropRobotID.gameObject, "Label").AddComponent<UILabel>();
        login.imgSig = Child(login.gameObject, "Sig").AddComponent<UISprite>();
        login.textLoginStatus = Child(login.gameObject, "Status").AddComponent<UILabel>();
        return canvas;
    }

    /// <summary>
    /// What the operator does in the login widget: picks the seat (1-6 red, 11-16 blue) and presses
    /// the button.
    /// </summary>
    public static void LoginSeat(GameObject canvas, int seat)
    {
        LoginWidget login = canvas.GetComponentInChildren<LoginWidget>();
        login.popRobotId.text = seat > 10 ? "Blue " + (seat - 10) : "Red " + seat;
        EventDelegate.Execute(login.btnLogin.onClick);
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject Prefab(string name)
    {
        return EngineLoop.CreatePrefab(name);
    }

    static GameObject Prefab<T>(string name) where T : Component
    {
        GameObject prefab = EngineLoop.CreatePrefab(name);
        prefab.AddComponent<T>();
        return prefab;
    }
}
