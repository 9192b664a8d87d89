/*
 * Stand-in for the Futile 2D framework. The renderer is not rebuilt: nodes keep their place,
 * size, scale, alpha and visibility, and nothing is drawn. The rest works: the node tree and its
 * drawing order, atlas data (plain "name width height" lines in a Resources text file), animated
 * sprites, buttons and labels (a label's size comes from a fixed glyph advance and line height in
 * place of a font), update listeners and single-touch targets that work only while their node is
 * on the stage, sound calls (printed), and polygon triangulation. The stage's origin is the bottom
 * left of the screen. Other Futile types (FTouch, FSingleTouchableInterface, FLabelAlignment, ...)
 * stand in src/StorePage.cs, beside the store page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Futile.Update passes each Unity touch to the stage's touch targets, then runs the update
/// callbacks of nodes on the stage. Nodes join these two lists on Futile.instance only while on the
/// stage: AddChild and RemoveChild walk a whole subtree through HandleAddedToStage and
/// HandleRemovedFromStage, so Awake must have run before any node reaches the stage, and Init
/// before any sprite is made. A touch that begins first renumbers every depth through SetDepth in
/// drawing order, then goes to the target with the highest touchPriority (a button's is its depth)
/// that accepts it. Only that target gets the finger's later phases.
/// </summary>
public class FutileParams
{
    /// <summary>
    /// The four orientation flags are ignored in this stub, while in Futile they set which
    /// orientations the game supports.
    /// </summary>
    public FutileParams(bool supportsLandscapeLeft, bool supportsLandscapeRight, bool supportsPortrait, bool supportsPortraitUpsideDown) {
    }
}

public class Futile : MonoBehaviour
{
    public static Futile instance;
    public static FScreen screen;
    public static FStage stage;
    public static FAtlasManager atlasManager;

    internal List<Action> updateCallbacks = new List<Action>();
    internal List<FSingleTouchableInterface> touchables = new List<FSingleTouchableInterface>();
    Dictionary<int, FSingleTouchableInterface> _touchOwners = new Dictionary<int, FSingleTouchableInterface>();

    void Awake() {
        instance = this;
    }

    public void Init(FutileParams fparams) {
        screen = new FScreen();
        atlasManager = new FAtlasManager();
        stage = new FStage();
    }

    void Update() {
        foreach (Touch unityTouch in Input.touches) {
            FTouch touch = new FTouch();
            touch.fingerId = unityTouch.fingerId;
            touch.position = unityTouch.position;
            touch.phase = unityTouch.phase;
            // Every touch has a tap count of 1 in this stub, while Futile copies the tap count
            // Unity reports.
            touch.tapCount = 1;

            if (touch.phase == TouchPhase.Began) {
                int depth = 0;
                stage.SetDepth(ref depth);
                // OrderByDescending is stable, so equal priorities keep the order they were enabled in.
                foreach (FSingleTouchableInterface target in touchables.OrderByDescending(t => t.touchPriority).ToList()) {
                    if (target.HandleSingleTouchBegan(touch)) {
                        _touchOwners[touch.fingerId] = target;
                        break;
                    }
                }
            } else {
                FSingleTouchableInterface owner;
                if (_touchOwners.TryGetValue(touch.fingerId, out owner)) {
                    if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
                        owner.HandleSingleTouchMoved(touch);
                    } else {
                        _touchOwners.Remove(touch.fingerId);
                        if (touch.phase == TouchPhase.Ended) owner.HandleSingleTouchEnded(touch);
                        else owner.HandleSingleTouchCanceled(touch);
                    }
                }
            }
        }

        foreach (Action callback in updateCallbacks.ToList()) {
            // A callback removed by an earlier one this frame (its node left the stage) is skipped.
            if (updateCallbacks.Contains(callback)) callback();
        }
    }
}

public class FScreen
{
    public float width = UnityEngine.Screen.width;
    public float height = UnityEngine.Screen.height;
    public float halfWidth = UnityEngine.Screen.width / 2.0f;
    public float halfHeight = UnityEngine.Screen.height / 2.0f;
}

public class FutileException : Exception
{
    public FutileException(string message) : base(message) {
    }
}

public class FAtlasElement
{
    public string name;
    public float width;
    public float height;
}

public class FAtlasManager
{
    HashSet<string> _atlases = new HashSet<string>();
    Dictionary<string, FAtlasElement> _elements = new Dictionary<string, FAtlasElement>();

    public void LoadAtlas(string atlasPath) {
        if (!_atlases.Add(atlasPath)) return;

        TextAsset data = Resources.Load(atlasPath);
        if (data == null) throw new FutileException("Couldn't find the atlas data " + atlasPath);

        foreach (string line in data.text.Split('\n')) {
            string[] parts = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3) continue;
            FAtlasElement element = new FAtlasElement();
            element.name = parts[0];
            element.width = float.Parse(parts[1], CultureInfo.InvariantCulture);
            element.height = float.Parse(parts[2], CultureInfo.InvariantCulture);
            _elements[element.name] = element;
        }
    }

    public FAtlasElement GetElementWithName(string elementName) {
        FAtlasElement element;
        if (!_elements.TryGetValue(elementName, out element)) {
            throw new FutileException("Couldn't find element named '" + elementName + "'");
        }
        return element;
    }
}

public class FNode
{
    public float x;
    public float y;
    public float scale = 1.0f;
    public float rotation;
    public float alpha = 1.0f;
    public bool isVisible = true;
    public float sortZ;

    internal int depth;
    internal bool isOnStage;
    List<Action> _updateCallbacks = new List<Action>();
    bool _isSingleTouchable;

    public FContainer container { get; internal set; }

    public void ListenForUpdate(Action handleUpdateCallback) {
        _updateCallbacks.Add(handleUpdateCallback);
        if (isOnStage) Futile.instance.updateCallbacks.Add(handleUpdateCallback);
    }

    /// <summary>Nothing here changes the screen's size or orientation, so this never fires.</summary>
    public void ListenForResize(Action<bool> handleResizeCallback) {
    }

    public void EnableSingleTouch() {
        _isSingleTouchable = true;
        if (isOnStage) Futile.instance.touchables.Add((FSingleTouchableInterface)this);
    }

    internal virtual void HandleAddedToStage() {
        isOnStage = true;
        Futile.instance.updateCallbacks.AddRange(_updateCallbacks);
        if (_isSingleTouchable) Futile.instance.touchables.Add((FSingleTouchableInterface)this);
    }

    internal virtual void HandleRemovedFromStage() {
        isOnStage = false;
        foreach (Action callback in _updateCallbacks) Futile.instance.updateCallbacks.Remove(callback);
        if (_isSingleTouchable) Futile.instance.touchables.Remove((FSingleTouchableInterface)this);
    }

    internal virtual void SetDepth(ref int nextDepth) {
        depth = nextDepth++;
    }

    /// <summary>Whether this node and every container above it are visible.</summary>
    public bool IsAncestryVisible() {
        for (FNode node = this; node != null; node = node.container) {
            if (!node.isVisible) return false;
        }
        return true;
    }

    public Vector2 LocalToStage(Vector2 localVector) {
        Vector2 point = localVector;
        for (FNode node = this; node != null && !(node is FStage); node = node.container) {
            point = new Vector2(node.x + point.x * node.scale, node.y + point.y * node.scale);
        }
        return point;
    }

    public Vector2 GlobalToLocal(Vector2 globalVector) {
        List<FNode> chain = new List<FNode>();
        for (FNode node = this; node != null && !(node is FStage); node = node.container) chain.Insert(0, node);
        Vector2 point = globalVector;
        foreach (FNode node in chain) {
            point = new Vector2((point.x - node.x) / node.scale, (point.y - node.y) / node.scale);
        }
        return point;
    }
}

public class FContainer : FNode
{
    List<FNode> _childNodes = new List<FNode>();

    public bool shouldSortByZ;

    public void AddChild(FNode node) {
        if (node.container != null) node.container.RemoveChild(node);
        _childNodes.Add(node);
        node.container = this;
        if (isOnStage) node.HandleAddedToStage();
    }

    /// <summary>A node that is not a child of this container is left alone.</summary>
    public void RemoveChild(FNode node) {
        if (node == null || node.container != this) return;
        if (isOnStage) node.HandleRemovedFromStage();
        node.container = null;
        _childNodes.Remove(node);
    }

    public int GetChildCount() {
        return _childNodes.Count;
    }

    /// <summary>Children come in drawing order: by sortZ when shouldSortByZ is set, else as added.</summary>
    public FNode GetChildAt(int childIndex) {
        return DrawOrder()[childIndex];
    }

    List<FNode> DrawOrder() {
        return shouldSortByZ ? _childNodes.OrderBy(node => node.sortZ).ToList() : _childNodes;
    }

    internal override void HandleAddedToStage() {
        base.HandleAddedToStage();
        foreach (FNode node in _childNodes.ToList()) node.HandleAddedToStage();
    }

    internal override void HandleRemovedFromStage() {
        base.HandleRemovedFromStage();
        foreach (FNode node in _childNodes.ToList()) node.HandleRemovedFromStage();
    }

    internal override void SetDepth(ref int nextDepth) {
        base.SetDepth(ref nextDepth);
        foreach (FNode node in DrawOrder()) node.SetDepth(ref nextDepth);
    }
}

public class FStage : FContainer
{
    public FStage() {
        isOnStage = true;
    }
}

public class FSprite : FNode
{
    public FAtlasElement element;
    public Color color = Color.white;

    public FSprite(string elementName) {
        SetElementByName(elementName);
    }

    public void SetElementByName(string elementName) {
        element = Futile.atlasManager.GetElementWithName(elementName);
    }

    public Rect textureRect {
        get { return new Rect(-element.width / 2.0f, -element.height / 2.0f, element.width, element.height); }
    }

    public float width {
        get { return element.width * scale; }
    }

    public float height {
        get { return element.height * scale; }
    }
}

public class FAnimation
{
    public string name;
    public int[] frames;
    public int delay;
    public bool loop;

    public FAnimation(string name, int[] frames, int delay, bool loop) {
        this.name = name;
        this.frames = frames;
        this.delay = delay;
        this.loop = loop;
    }
}

/// <summary>Frame elements are named base name + animation name + frame number; frames step every delay ms.</summary>
public class FAnimatedSprite : FSprite
{
    string _baseName;
    List<FAnimation> _animations = new List<FAnimation>();
    FAnimation _currentAnimation;
    int _frameIndex;
    float _time;
    bool _paused;

    public FAnimatedSprite(string baseName, string startElementName) : base(startElementName) {
        _baseName = baseName;
        ListenForUpdate(HandleUpdate);
    }

    public void addAnimation(FAnimation animation) {
        _animations.Add(animation);
    }

    public void play(string animationName, bool restart, bool paused) {
        FAnimation animation = _animations.Find(a => a.name == animationName);
        if (animation != _currentAnimation || restart) {
            _currentAnimation = animation;
            _frameIndex = 0;
            _time = 0.0f;
            ShowFrame();
        }
        _paused = paused;
    }

    public void pause(bool paused) {
        _paused = paused;
    }

    void ShowFrame() {
        SetElementByName(_baseName + _currentAnimation.name + _currentAnimation.frames[_frameIndex]);
    }

    void HandleUpdate() {
        if (_paused || _currentAnimation == null) return;
        _time += Time.deltaTime * 1000.0f;
        while (_time >= _currentAnimation.delay) {
            _time -= _currentAnimation.delay;
            if (_frameIndex < _currentAnimation.frames.Length - 1) _frameIndex++;
            else if (_currentAnimation.loop) _frameIndex = 0;
            ShowFrame();
        }
    }
}

public class FButton : FContainer, FSingleTouchableInterface
{
    public FSprite sprite;
    public Rect hitRect;
    public bool isEnabled = true;

    public event Action<FButton> SignalRelease;

    public FButton(string upElementName) {
        sprite = new FSprite(upElementName);
        AddChild(sprite);
        hitRect = sprite.textureRect;
        EnableSingleTouch();
    }

    public int touchPriority {
        get { return depth; }
    }

    public bool HandleSingleTouchBegan(FTouch touch) {
        return isEnabled && IsAncestryVisible() && hitRect.Contains(GlobalToLocal(touch.position));
    }

    public void HandleSingleTouchMoved(FTouch touch) {
    }

    public void HandleSingleTouchEnded(FTouch touch) {
        if (isEnabled && hitRect.Contains(GlobalToLocal(touch.position)) && SignalRelease != null) {
            SignalRelease(this);
        }
    }

    public void HandleSingleTouchCanceled(FTouch touch) {
    }
}

public struct FLetterQuad
{
    public Rect rect;
}

public class FLabel : FNode
{
    static float kGlyphAdvance = 16.0f;
    static float kLineHeight = 32.0f;

    public string fontName;
    public string text;
    public FLabelAlignment alignment = FLabelAlignment.Center;
    public Color color = Color.white;

    public FLabel(string fontName, string text) {
        this.fontName = fontName;
        this.text = text;
    }

    public Rect textRect {
        get {
            string[] lines = text.Split('\n');
            float width = lines.Max(line => line.Length) * kGlyphAdvance;
            float height = lines.Length * kLineHeight;
            float left = alignment == FLabelAlignment.Left ? 0.0f : (alignment == FLabelAlignment.Right ? -width : -width / 2.0f);
            return new Rect(left, -height / 2.0f, width, height);
        }
    }
}

public static class FSoundManager
{
    public static void PlayMusic(string resourceName, float volume) {
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[music] {0} {1}", resourceName, volume));
    }

    public static void StopMusic() {
        Console.WriteLine("[music] stop");
    }

    public static void PlaySound(string resourceName) {
        Console.WriteLine("[sound] " + resourceName);
    }
}

public static class RXRectExtensions
{
    public static bool CheckIntersect(this Rect rect, Rect otherRect) {
        return rect.xMax > otherRect.xMin && rect.xMin < otherRect.xMax && rect.yMax > otherRect.yMin && rect.yMin < otherRect.yMax;
    }
}

public static class FPUtils
{
    static float Cross(Vector2 a, Vector2 b, Vector2 c) {
        return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
    }

    /// <summary>
    /// Ear clipping: returns three vertex indices for each triangle of a simple polygon, whichever
    /// way round its vertices run.
    /// </summary>
    public static int[] Triangulate(Vector2[] points) {
        List<int> triangles = new List<int>();
        float area = 0.0f;
        for (int i = 0; i < points.Length; i++) {
            Vector2 a = points[i];
            Vector2 b = points[(i + 1) % points.Length];
            area += a.x * b.y - b.x * a.y;
        }
        List<int> left = new List<int>();
        for (int i = 0; i < points.Length; i++) left.Add(area >= 0 ? i : points.Length - 1 - i);

        bool clipped = true;
        while (left.Count > 2 && clipped) {
            clipped = false;
            for (int i = 0; i < left.Count && !clipped; i++) {
                int a = left[(i + left.Count - 1) % left.Count];
                int b = left[i];
                int c = left[(i + 1) % left.Count];
                if (Cross(points[a], points[b], points[c]) <= 0) continue;

                bool isEar = true;
                foreach (int p in left) {
                    if (p == a || p == b || p == c) continue;
                    if (Cross(points[a], points[b], points[p]) >= 0 && Cross(points[b], points[c], points[p]) >= 0 && Cross(points[c], points[a], points[p]) >= 0) {
                        isEar = false;
                        break;
                    }
                }
                if (isEar) {
                    triangles.Add(a);
                    triangles.Add(b);
                    triangles.Add(c);
                    left.RemoveAt(i);
                    clipped = true;
                }
            }
        }
        return triangles.ToArray();
    }
}
