/*
 * Saves screenshots as JPEG files. Each public capture method starts a coroutine on the
 * EnumeratorManager singleton, owned by this instance. The coroutine waits for end of frame,
 * copies pixels into a Texture2D, encodes them and hands the bytes to SaveImg. SaveImg writes a
 * timestamped file under the photo path; on success it asks the Android activity to add the file
 * to the gallery and broadcasts the path. It then stops every coroutine this instance owns. The
 * camera variant also keeps its texture as a sprite for GetSprite.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using System;
using GalriLor;

public class ScreenCapture : Singleton<ScreenCapture>
{
    private static readonly object lockHelper = new object();

    public void CaptureFullScreen()
    {
        // The lock covers only starting the coroutine, not the capture itself.
        lock (lockHelper)
        {
            Singleton<EnumeratorManager>.Instance.StartCoroutine(ExecCaptureFullScreen(), this);
        }
    }

    private IEnumerator ExecCaptureFullScreen()
    {
        // Waiting for end of frame lets ReadPixels copy the finished frame.
        yield return new WaitForEndOfFrame();
        Texture2D _texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        _texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, true);
        _texture.Apply();
        // Yielding a plain object delays the encode by one frame.
        yield return _texture;
        byte[] _bytes = _texture.EncodeToJPG();
        GameObject.Destroy(_texture);
        SaveImg(_bytes);
    }

    public void CaptureByPos(Vector2 pos1, Vector2 pos2)
    {
        lock (lockHelper)
        {
            Singleton<EnumeratorManager>.Instance.StartCoroutine(ExecCaptureByPos(pos1, pos2), this);
        }
    }

    private IEnumerator ExecCaptureByPos(Vector2 pos1, Vector2 pos2)
    {
        // pos1 is the upper-left corner and pos2 the lower-right, in bottom-up screen coordinates.
        // For example, pos1 (100, 800) and pos2 (500, 300) give a 400×500 texture read from a rect
        // at (100, 300).
        Texture2D _texture = new Texture2D((int)(pos2.x - pos1.x), (int)(pos1.y - pos2.y), TextureFormat.RGB24, true);
        // The y expression reduces to about pos2.y, the bottom edge of the region.
        Rect _rect = new Rect((int)(pos1.x), (Screen.height - (int)(Screen.height - pos2.y)), (int)(pos2.x - pos1.x), (int)(pos1.y - pos2.y));
        yield return new WaitForEndOfFrame();
        _texture.ReadPixels(_rect, 0, 0, true);
        _texture.Apply();
        yield return _texture;
        byte[] _bytes = _texture.EncodeToJPG();
        GameObject.Destroy(_texture);
        SaveImg(_bytes);
    }

    private Sprite m_sprite;
    /// <summary>
    /// 截图(截取成片所用)
    /// </summary>
    /// <param name="camera"></param>
    public void CaptureByCamera(Camera camera)
    {
        lock (lockHelper)
        {
            Singleton<EnumeratorManager>.Instance.StartCoroutine(ExecCaptureByCamera(camera), this);
        }
    }

    private IEnumerator ExecCaptureByCamera(Camera camera)
    {
        yield return new WaitForEndOfFrame();
        if (camera != null)
        {
            // Rendering the camera into its own target captures only what that camera draws.
            RenderTexture _renderTexture = new RenderTexture(Screen.width, Screen.height, 2);
            camera.targetTexture = _renderTexture;
            camera.Render();
            // ReadPixels reads from the active render texture.
            RenderTexture.active = _renderTexture;
            Texture2D _texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            if (m_sprite != null)
            {
                // The previous capture's sprite and its screen-sized texture go before the new one.
                GameObject.Destroy(m_sprite.texture);
                GameObject.Destroy(m_sprite);
                m_sprite = null;
            }
            // The sprite shares the texture, so the pixels read next also appear in it. The
            // texture is not destroyed here because the sprite still uses it.
            m_sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), Vector2.zero);
            _texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, true);
            _texture.Apply();
            yield return _texture;
            // Returns the camera to drawing on screen and releases the render texture.
            camera.targetTexture = null;
            RenderTexture.active = null;
            GameObject.Destroy(_renderTexture);
            byte[] _imgBytes = _texture.EncodeToJPG();
            SaveImg(_imgBytes);
        }
    }


    private void SaveImg(byte[] bytes)
    {
        if (bytes == null)
        {
            return;
        }
        // Creates the photo directory on first use.
        if (!(Directory.Exists(Config.GetPhotoPath)))
        {
            Directory.CreateDirectory(Config.GetPhotoPath);
        }
        DateTime _nowTime = DateTime.Now;
        // Name parts are zero-padded, so different times give different names. Captures within
        // the same second overwrite each other.
        string _name = Config.GetPhotoPath + "/" + string.Format("arposter{0}{1:D2}{2:D2}{3:D2}{4:D2}{5:D2}.jpg", _nowTime.Year, _nowTime.Month, _nowTime.Day, _nowTime.Hour, _nowTime.Minute, _nowTime.Second); ;
        File.WriteAllBytes(_name, bytes);
        // The gallery update and completion event happen only if the write produced a file.
        if (IsFileExistByPath(_name))
        {
            UpdateDCIM(_name);
            Singleton<EventCenter>.Instance.SendEvent(EventIDDefine.CameraUI_TakeComplete, this, _name);
        }
        // Ends all coroutines owned by this instance, including any other capture still running.
        Singleton<EnumeratorManager>.Instance.StopAllCoroutines(this);
    }

    /// <summary>
    /// 关联相册
    /// </summary>
    public void UpdateDCIM(string name)
    {
        using (AndroidJavaClass _androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject _androidJavaObject = _androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Calls the static Java method SaveImageToGallery on the current activity with the
                // file path.
                _androidJavaObject.CallStatic("SaveImageToGallery", name);
            }
        }
    }

    public bool IsFileExistByPath(string path)
    {
        FileInfo _fileInfo = new FileInfo(path);
        bool _isExist = false;
        if (_fileInfo == null || !_fileInfo.Exists)
        {
            _isExist = false;
        }
        else
        {
            _isExist = true;
        }
        return _isExist;
    }

    /// <summary>
    /// Null until a camera capture has run.
    /// </summary>
    public Sprite GetSprite()
    {
        return m_sprite;
    }
}
