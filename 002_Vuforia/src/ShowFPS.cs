/*
 * Shows a smoothed frame time and frame rate on screen using IMGUI.
 */
using UnityEngine;

public class ShowFPS : MonoBehaviour
{
    private static float milliSecond;
    private static float fps;
    private static float deltaTime;

    private static int count = 0;

    void OnGUI()
    {
        // The figures refresh on every eleventh OnGUI call, and OnGUI can run several times a
        // frame.
        if (++count > 10)
        {
            count = 0;
            milliSecond = deltaTime * 1000.0f;
            fps = 1.0f / deltaTime;
        }
        string _info = string.Format(" 当前每帧渲染间隔：{0:0.0} ms ({1:0.0} 帧每秒)", milliSecond, fps);
        GUILayout.Label(_info);
    }
    void Update()
    {
        // Moves the average 10% toward each new frame time. For example, a steady 0.02 s shows
        // 20.0 ms and 50.0 fps.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }
}
