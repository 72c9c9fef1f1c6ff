/*
 * Measures the frame rate and shows it as a bar graph with a numeric label. Every updateInterval
 * seconds FPSUpdate averages the sampled rates, appends an EachBar to a history capped at the
 * widget width, and rebuilds the texture with FPSImage, which OnGUI stretches over widgetRect.
 * OnEnable sizes the graph and creates the history list, so it has to run before sampling starts.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class HUDFPS : DevSingleton<HUDFPS>
{
    [System.Serializable]
    public class ColorSet
    {
        public Color32 fast = new Color(0, 1, 0, 1);
        public Color32 normal = new Color(1, 1, 0, 1);
        public Color32 slow = new Color(1, 0, 0, 1);
        public Color32 none = new Color(0, 0, 0, 0.2f);
        public float blend = 0.5f;
    }

    public class EachBar
    {
        /// <summary>
        /// Builds one column of maxLength pixels: the index equal to the clamped fps gets the speed
        /// color, lower indices get that color blended toward none, and higher ones get none. For
        /// example, fps 20 with length 50 puts the normal color at 20, blended pixels at 0 to 19
        /// and none at 21 to 49.
        /// </summary>
        public EachBar(int _fps, ColorSet _colorSet, int _maxLength)
        {
            this.bar = new Color32[_maxLength];
            Color32 baseColor = _colorSet.fast;
            if (_fps < 30) baseColor = _colorSet.normal;
            if (_fps < 10) baseColor = _colorSet.slow;
            Color32 blendColor = Color.Lerp(baseColor, _colorSet.none, _colorSet.blend);
            Color32 noneColor = _colorSet.none;

            // Rates at or above maxLength pin to the top pixel.
            int fpsLevel = Mathf.Clamp(_fps, 0, _maxLength - 1);
            for (int i = 0; i < _maxLength; ++i)
            {
                if (i == fpsLevel) this.bar[i] = baseColor;
                else if (i < fpsLevel) this.bar[i] = blendColor;
                else this.bar[i] = noneColor;
            }
        }

        public Color32[] bar { get; private set; }
    }

    private float accumulate;   //时间累计
    private int frames;  //帧数累计
    private float timeCount;    //更新时间间隔计数
    private float fps;  //帧率
    private List<EachBar> fpsHistory;   //每次帧率统计生成的FPS图片列表
    private Texture2D fpsImg;   //FPS图表

    private int fpsWidth, fpsHeight;    //FPS图片的宽度和高度

    public float updateInterval = 0.5f; //FPS统计间隔
    public ColorSet colorSet;   //颜色集合（用于生成FPS图片）
    public Rect widgetRect = new Rect(10f, 10f, 50f, 50f);  //GUI位置

    private GUIStyle ImageStyle = new GUIStyle();

    public void OnEnable()
    {
        fpsWidth = Mathf.FloorToInt(widgetRect.width);
        fpsHeight = Mathf.FloorToInt(widgetRect.height);

        // The first average appears only after a full interval has passed.
        timeCount = updateInterval;
        fpsHistory = new List<EachBar>(fpsWidth);

        // Turns off the GUILayout pass for OnGUI, since drawing here uses only explicit rects.
        useGUILayout = false;

        this.ImageStyle.fixedWidth = fpsWidth;
        this.ImageStyle.fixedHeight = fpsHeight;
        this.ImageStyle.fontSize = 10;
        this.ImageStyle.padding.top = 5;
        this.ImageStyle.padding.bottom = 5;
        this.ImageStyle.padding.left = 5;
        this.ImageStyle.padding.right = 5;
    }

    void Update()
    {
        FPSUpdate();
    }

    public void OnGUI()
    {
        FPSDisplay();

    }

    private void FPSUpdate()
    {
        // deltaTime is scaled by timeScale, so this ratio is the unscaled per-frame rate; at 60
        // real frames per second it adds 60 at any positive time scale. The result is a mean of
        // per-frame rates, not frames divided by elapsed time.
        accumulate += Time.timeScale / Time.deltaTime;
        frames++;

        // The interval is counted in scaled time, so a smaller timeScale stretches it in real
        // seconds.
        timeCount -= Time.deltaTime;

        if (timeCount <= 0) //到达时间间隔
        {
            fps = accumulate / frames;  //计算，获取统计的FPS
            timeCount = updateInterval;
            accumulate = 0;
            frames = 0;
            //加入统计
            fpsHistory.Add(new EachBar(Mathf.FloorToInt(fps), colorSet, fpsHeight));

            // RemoveRange drops the oldest bars from the front; at exactly fpsWidth entries it
            // removes nothing, so the history never exceeds fpsWidth bars.
            if (fpsHistory.Count >= fpsWidth)   //检测当前有否超出GUI设定的宽度
            {
                fpsHistory.RemoveRange(0, fpsHistory.Count - fpsWidth);
            }

            fpsImg = FPSImage();    //生成FPS图片

            Resources.UnloadUnusedAssets(); //释放内存
        }
    }

    public void FPSDisplay()
    {
        // These are the same 10 and 30 cutoffs that pick bar colors, applied here to the unrounded
        // average.
        if (fps < 10)
        {
            ImageStyle.normal.textColor = Color.red;
        }
        else if (fps < 30)
        {
            ImageStyle.normal.textColor = Color.yellow;
        }
        else
        {
            ImageStyle.normal.textColor = Color.green;
        }

        string fpsShow = string.Format("{0:F2} FPS", fps);
        GUI.DrawTexture(widgetRect, fpsImg, ScaleMode.StretchToFill, true);
        GUI.Label(widgetRect, fpsShow, ImageStyle);
    }

    public Texture2D FPSImage()
    {
        // The texture is created fpsHeight wide and fpsWidth tall so that each bar fills exactly
        // one row.
        Texture2D new_fps_img = new Texture2D(fpsHeight, fpsWidth);

        List<Color32> allPixels = new List<Color32>(fpsWidth * fpsHeight);  //建立一个List用以存储图片中每一个像素点的颜色

        List<Color32> noneColors = new List<Color32>(fpsHeight);    //无颜色的部分

        //以下操做将根据fpsHistory统计的历史帧率生成图片每一处像素点的颜色
        //生成图片像素点颜色表
        for (int i = 0; i < fpsHeight; ++i)
        {
            noneColors.Add(colorSet.none);
        }

        // Each bar writes fpsHeight consecutive pixels, a row of the texture. After the left
        // rotation, which swaps width and height, it becomes a column rising from the bottom, with
        // history index 0 at the right edge of the graph.
        for (int i = 0; i < fpsWidth; ++i)
        {
            if (fpsHistory.Count > i)
            {
                allPixels.AddRange(new List<Color32>(fpsHistory[i].bar));
            }
            else
            {
                // Slots with no history yet get a row of the none color, which keeps the pixel
                // count at fpsWidth times fpsHeight.
                allPixels.AddRange(noneColors);
            }
        }

        //图片赋值
        new_fps_img.SetPixels32(allPixels.ToArray());
        new_fps_img.Apply(false);
        new_fps_img.Rotate(Texture2DExtensions.Rotation.Left);

        return new_fps_img;
    }
}
