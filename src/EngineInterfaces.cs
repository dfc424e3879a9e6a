#pragma warning disable 1591
global using ResultsIntermission = RetroRatRace.GameWorld.Entities.ResultsIntermission;
using System;

/// <summary>
/// Each member's number equals its suffix, a gapless run from 0 to 201, so casting any uint in that
/// range yields a named member; a cast such as (ResourceId)202 still compiles but matches no name.
/// </summary>
enum ResourceId : uint {
Id0 = 0, Id1 = 1, Id2 = 2, Id3 = 3, Id4 = 4, Id5 = 5, Id6 = 6, Id7 = 7, Id8 = 8, Id9 = 9,
Id10 = 10, Id11 = 11, Id12 = 12, Id13 = 13, Id14 = 14, Id15 = 15, Id16 = 16, Id17 = 17, Id18 = 18, Id19 = 19,
Id20 = 20, Id21 = 21, Id22 = 22, Id23 = 23, Id24 = 24, Id25 = 25, Id26 = 26, Id27 = 27, Id28 = 28, Id29 = 29,
Id30 = 30, Id31 = 31, Id32 = 32, Id33 = 33, Id34 = 34, Id35 = 35, Id36 = 36, Id37 = 37, Id38 = 38, Id39 = 39,
Id40 = 40, Id41 = 41, Id42 = 42, Id43 = 43, Id44 = 44, Id45 = 45, Id46 = 46, Id47 = 47, Id48 = 48, Id49 = 49,
Id50 = 50, Id51 = 51, Id52 = 52, Id53 = 53, Id54 = 54, Id55 = 55, Id56 = 56, Id57 = 57, Id58 = 58, Id59 = 59,
Id60 = 60, Id61 = 61, Id62 = 62, Id63 = 63, Id64 = 64, Id65 = 65, Id66 = 66, Id67 = 67, Id68 = 68, Id69 = 69,
Id70 = 70, Id71 = 71, Id72 = 72, Id73 = 73, Id74 = 74, Id75 = 75, Id76 = 76, Id77 = 77, Id78 = 78, Id79 = 79,
Id80 = 80, Id81 = 81, Id82 = 82, Id83 = 83, Id84 = 84, Id85 = 85, Id86 = 86, Id87 = 87, Id88 = 88, Id89 = 89,
Id90 = 90, Id91 = 91, Id92 = 92, Id93 = 93, Id94 = 94, Id95 = 95, Id96 = 96, Id97 = 97, Id98 = 98, Id99 = 99,
Id100 = 100, Id101 = 101, Id102 = 102, Id103 = 103, Id104 = 104, Id105 = 105, Id106 = 106, Id107 = 107, Id108 = 108, Id109 = 109,
Id110 = 110, Id111 = 111, Id112 = 112, Id113 = 113, Id114 = 114, Id115 = 115, Id116 = 116, Id117 = 117, Id118 = 118, Id119 = 119,
Id120 = 120, Id121 = 121, Id122 = 122, Id123 = 123, Id124 = 124, Id125 = 125, Id126 = 126, Id127 = 127, Id128 = 128, Id129 = 129,
Id130 = 130, Id131 = 131, Id132 = 132, Id133 = 133, Id134 = 134, Id135 = 135, Id136 = 136, Id137 = 137, Id138 = 138, Id139 = 139,
Id140 = 140, Id141 = 141, Id142 = 142, Id143 = 143, Id144 = 144, Id145 = 145, Id146 = 146, Id147 = 147, Id148 = 148, Id149 = 149,
Id150 = 150, Id151 = 151, Id152 = 152, Id153 = 153, Id154 = 154, Id155 = 155, Id156 = 156, Id157 = 157, Id158 = 158, Id159 = 159,
Id160 = 160, Id161 = 161, Id162 = 162, Id163 = 163, Id164 = 164, Id165 = 165, Id166 = 166, Id167 = 167, Id168 = 168, Id169 = 169,
Id170 = 170, Id171 = 171, Id172 = 172, Id173 = 173, Id174 = 174, Id175 = 175, Id176 = 176, Id177 = 177, Id178 = 178, Id179 = 179,
Id180 = 180, Id181 = 181, Id182 = 182, Id183 = 183, Id184 = 184, Id185 = 185, Id186 = 186, Id187 = 187, Id188 = 188, Id189 = 189,
Id190 = 190, Id191 = 191, Id192 = 192, Id193 = 193, Id194 = 194, Id195 = 195, Id196 = 196, Id197 = 197, Id198 = 198, Id199 = 199,
Id200 = 200, Id201 = 201,
}

namespace RetroRatRace.GameWorld.Entities.PreResultsReward {
    /// <summary>
    /// Members take implicit int values 0 to 4 in declaration order, while their CodeAttribute
    /// numbers run 186 to 190 in the same order, so the attribute is always 186 plus the ordinal:
    /// GoldFlyover is 3 and carries 189. These attribute numbers also fall inside ResourceId's 0 to
    /// 201 span.
    /// </summary>
    enum PreResultsEffects {
        [CodeAttribute(186u)]
        None,
        [CodeAttribute(187u)]
        BronzeFlyover,
        [CodeAttribute(188u)]
        SilverFlyover,
        [CodeAttribute(189u)]
        GoldFlyover,
        [CodeAttribute(190u)]
        RedFlyover
    }
}

namespace RetroRatRace.GameWorld.Entities.ResultsIntermission {
    /// <summary>
    /// Implicit values are None 0, Bronze 1, Silver 2, Gold 3, so relational comparisons follow
    /// declaration order. Renderer.DrawMedal names this type with a global:: qualified path, and
    /// the global using alias at the top of the file exposes its namespace project-wide.
    /// </summary>
    public enum Medal {
        None,
        Bronze,
        Silver,
        Gold
    }
}

/// <summary>
/// Selection calls share the SelectMode enum declared below, and the count is a uint, so it can
/// never be negative. Other members take types declared in this file: ElementWriter for saving,
/// ClickInfo for collisions, Renderer and Renderer2 for drawing.
/// </summary>
interface IMapComponent {
    void UpdateSelectionInRect(Vec2 start, Vec2 end, SelectMode mode);
    bool SelectAtPoint(Vec2 point, float radius, SelectMode mode);
    void SelectAll();
    uint SelectedCount
    {
        get;
    }
    /// <summary>
    /// Because the parameter is ref object, the callee can read whatever the caller passed in and
    /// replace it; the caller must initialise the variable before the call.
    /// </summary>
    bool TryGetSelection(ref object selection);
    void ClearSelection();
    bool IsSelectedAt(Vec2 point, float radius);
    /// <summary>
    /// Two separate CompositeHandler arguments are taken, so a caller can route the two halves of a
    /// move to different handlers or pass the same one twice.
    /// </summary>
    void MoveSelected(Vec2 offset, CompositeHandler removals, CompositeHandler additions);
    void DeleteSelected(CompositeHandler handler);
    bool ReplaceElement(ScreenElement oldElement, ScreenElement newElement, CompositeHandler handler);
    void DrawAll(Renderer renderer, IRenderTarget target, bool selected);
    void DrawLabels(Renderer renderer, Renderer2 target, bool selected);
    void DrawOutlines(Renderer renderer, Renderer2 target);
    void Update(float elapsed);
    void CollideAll(ShotController craft, ClickInfo click);
    void SaveItems(ElementWriter writer, System.Xml.XmlWriter xml);
    void Attach(ScreenElement element);
    void Attach(Wire wire);
    uint ComputeChecksum();
}

/// <summary>
/// Mixes coordinate helpers (Transform, ProjectPoint, ApplyDepthFade, the offsets) with draw calls
/// that target either an IRenderTarget or a Renderer2. Many draw methods repeat an IRenderTarget
/// method's shape with an extra leading target argument.
/// </summary>
interface Renderer {
    BoundingBox Transform(BoundingBox bounds, bool snap = false);
    float ApplyDepthFade(float alpha);
    /// <summary>
    /// x and y are passed by ref, so the projected result overwrites the caller's variables in
    /// place; the next overload adds a depth argument ahead of them.
    /// </summary>
    void ProjectPoint(ref float x, ref float y);
    void ProjectPoint(float depth, ref float x, ref float y);
    bool HasCameraDepth {
        get;
    }
    float OffsetX {
        get;
    }
    float OffsetY {
        get;
    }
    void DrawGlow(IRenderTarget target, float x, float y, float size, float intensity, float phase);
    void DrawStretched(IRenderTarget target, uint sprite, float x1, float y1, float x2, float y2, float width);
    void DrawQuad(IRenderTarget target, uint sprite, float x, float y, float size);
    void DrawStretched(IRenderTarget target, uint sprite, float x1, float y1, float x2, float y2, float width, RgbaColor color);
    void DrawStretched(IRenderTarget target, uint sprite, float x1, float y1, float x2, float y2, float width, RgbaColor startColor, RgbaColor endColor);
    void DrawOutline(IRenderTarget target, uint sprite, float x, float y, float width, float height, float thickness, RgbaColor color);
    void DrawQuad(IRenderTarget target, uint sprite, float x, float y, float size, RgbaColor color);
    /// <summary>
    /// Defaults declared on an interface are bound at compile time from the interface signature, so
    /// a call through Renderer that omits depth and alpha always sends 0 and 1 whatever defaults an
    /// implementation declares.
    /// </summary>
    void DrawBar(IRenderTarget target, float x1, float y1, float x2, float y2, float depth = 0f, float alpha = 1f);
    /// <summary>
    /// The global:: qualified Medal path avoids any clash with the ResultsIntermission alias;
    /// useCamera defaults to true, unlike the panel, button, gauge and grid methods below, where it
    /// must be passed explicitly.
    /// </summary>
    void DrawMedal(IRenderTarget target, float x, float y, float width, float height, float depth, float angle, float alpha, global::RetroRatRace.GameWorld.Entities.ResultsIntermission.Medal medal, bool useCamera = true);
    void DrawDepthBox(IRenderTarget target, float x1, float y1, float x2, float y2, float depth, float extrusion, RgbaColor color, RgbaColor extrusionColor);
    void DrawPanel(IRenderTarget target, float x1, float y1, float x2, float y2, float thickness, float cornerSize, float alpha, RgbColor color, bool useCamera);
    void DrawButton(IRenderTarget target, float x1, float y1, float x2, float y2, float thickness, float cornerSize, float alpha, RgbColor color, bool showDivider, bool useCamera);
    void DrawGauge(IRenderTarget target, float x1, float y1, float x2, float y2, float thickness, float cornerSize, float alpha, RgbColor color, RgbColor spinnerColor, float progress, bool useCamera);
    void DrawGrid(IRenderTarget target, float x1, float y1, float x2, float y2, float thickness, float cornerSize, float alpha, RgbColor color, RgbColor barColor, int barCount, int activeBars, bool highlightActive, bool useCamera);
    Vec2 OutlineOffset {
        get;
        set;
    }
    void DrawOutlineLine(Renderer2 renderer, float x1, float y1, float x2, float y2, bool useCamera);
    void DrawOutlineLine(Renderer2 renderer, float x1, float y1, float x2, float y2, bool useCamera, float thickness, RgbaColor color);
    void DrawOutlineRect(Renderer2 renderer, float x, float y, float width, float height, bool useCamera, float thickness, RgbaColor color);
    void DrawOutlinePoint(Renderer2 renderer, float x, float y, bool useCamera, float size, RgbaColor color);
    void DrawPointer(IRenderTarget target, float x, float y, float fade, HudOverlayRenderer.RenderFlags flags, bool active);
    void DrawHintPanels(Renderer2 renderer, float fade, HudOverlayRenderer.RenderFlags flags);
    void DrawTextBlock(Renderer2 renderer, System.Text.StringBuilder text, float fade);
}

/// <summary>
/// Every getter takes a fallback with a default of its type's zero value, or an empty string, so a
/// call that passes only the name gets that value whenever the reader falls back.
/// </summary>
interface ElementReader {
    string GetString(string name, string defaultValue = "");
    int GetInt(string name, int defaultValue = 0);
    float GetFloat(string name, float defaultValue = 0f);
    bool GetBool(string name, bool defaultValue = false);
}

/// <summary>
/// No int overload exists; an int argument converts implicitly to float and picks the float
/// overload, so whole numbers above 2^24 in magnitude can change, for example 16777217 becomes
/// 16777216f.
/// </summary>
interface ElementWriter {
    void SetValue(string name, string value);
    void SetValue(string name, float value);
    void SetValue(string name, bool value);
}

/// <summary>
/// Do and Undo take the same LevelMap type, so one handler object carries both directions of an
/// edit against a map passed in on each call.
/// </summary>
interface IActionHandler {
    void Do(LevelMap map);
    void Undo(LevelMap map);
}

/// <summary>
/// Explicit int backing with implicit values Replace 0, Add 1, Toggle 2, Remove 3.
/// </summary>
enum SelectMode : int
{
    Replace,
    Add,
    Toggle,
    Remove
}

/// <summary>
/// Only read-only state plus two setters; nothing here starts or stops playback.
/// </summary>
interface InputSource {
    void SetSpeed(float speed);
    void SetLooping(bool looping);
    bool IsPlaying {
        get;
    }
    float Duration {
        get;
    }
    float Progress {
        get;
    }
}

/// <summary>
/// Each of these four enums is a zero-based uint index with 2, 4, 6 and 8 named members
/// respectively, so the largest named value is always the count minus one.
/// </summary>
enum PairIndex : uint {
    First = 0, Second = 1
}
enum QuarterIndex : uint {
    First = 0, Second = 1, Third = 2, Fourth = 3
}
enum SixthIndex : uint {
    First = 0, Second = 1, Third = 2, Fourth = 3, Fifth = 4, Sixth = 5
}
enum EighthIndex : uint {
    First = 0, Second = 1, Third = 2, Fourth = 3, Fifth = 4, Sixth = 5, Seventh = 6, Eighth = 7
}

/// <summary>
/// Values are Normal 0, Additive 1, Accent 2; Renderer2's draw calls take this as their style
/// argument.
/// </summary>
enum TextStyle : int
{
    Normal,
    Additive,
    Accent
}

/// <summary>
/// Only Code0 is set explicitly; each later member adds one, so Code12 is 2000000012. The whole
/// range fits below both uint.MaxValue and int.MaxValue, 2147483647.
/// </summary>
enum EngineTextCode : uint
{
    Code0 = 2000000000,
    Code1,
    Code2,
    Code3,
    Code4,
    Code5,
    Code6,
    Code7,
    Code8,
    Code9,
    Code10,
    Code11,
    Code12
}

/// <summary>
/// Version is a uint, so it is never negative.
/// </summary>
interface Controller {
    void Save();
    bool IsLoaded {
        get;
    }
    bool Exists(string name);
    string Name {
        get;
    }
    uint Version {
        get;
    }
}

/// <summary>
/// Every draw call takes a uint texture id first and no target, unlike Renderer's matching methods.
/// </summary>
interface IRenderTarget {
    void DrawSheet(float x, float y, float scale);
    void DrawQuad(uint textureId, float x, float y, float size);
    void DrawStretched(uint textureId, float x1, float y1, float x2, float y2, float width);
    void DrawQuad(uint textureId, float x, float y, float size, RgbaColor color);
    void DrawStretched(uint textureId, float x1, float y1, float x2, float y2, float width, RgbaColor color);
    void DrawStretched(uint textureId, float x1, float y1, float x2, float y2, float width, RgbaColor startColor, RgbaColor endColor);
    void DrawFrame(uint textureId, float x, float y);
    void DrawRotated(uint textureId, float x, float y, float angle, float scale);
    void DrawRotated(uint textureId, float x, float y, float angle, float scaleX, float scaleY);
    void DrawFrameColored(uint textureId, float x, float y, RgbaColor color);
    void DrawRotatedColored(uint textureId, float x, float y, float angle, float scale, RgbaColor color);
    void DrawRotatedColored(uint textureId, float x, float y, float angle, float scaleX, float scaleY, RgbaColor color);
    void DrawRectColored(uint textureId, float x, float y, float width, float height, RgbaColor color);
    /// <summary>
    /// Corner colours here are ordered topLeft, topRight, bottomLeft, bottomRight, whereas
    /// Renderer2.DrawGradientQuad takes topLeft, topRight, bottomRight, bottomLeft, so the last two
    /// must be swapped when moving a call between them.
    /// </summary>
    void DrawRectGradient(uint textureId, float x, float y, float width, float height, RgbaColor topLeft, RgbaColor topRight, RgbaColor bottomLeft, RgbaColor bottomRight);
}

/// <summary>
/// CodeAttribute numbers 2000000008 to 2000000010 equal EngineTextCode.Code8 to Code10 numerically;
/// Red is pinned to 0 and the others follow as 1 and 2.
/// </summary>
enum QualityLevel : int
{
    [CodeAttribute(2000000008u)]
    Red = 0,
    [CodeAttribute(2000000009u)]
    Green,
    [CodeAttribute(2000000010u)]
    Blue
}

/// <summary>
/// Keyboard events carry a FixedControl or a char, while pointer and touch events carry a uint id
/// together with a BoundingBox.
/// </summary>
interface IInputSink {
    void OnControlPressed(SimpleEngineDotNet.FixedControl control);
    void OnControlReleased(SimpleEngineDotNet.FixedControl control);
    void OnCharTyped(char character);
    void OnPointerDown(uint pointerId, BoundingBox area);
    void OnPointerUp(uint pointerId, BoundingBox area);
    void OnTouchDown(uint touchId, BoundingBox area);
    void OnTouchUp(uint touchId, BoundingBox area);
}

/// <summary>
/// Both callbacks receive the ModalDialog that triggered them, so one host can serve several
/// dialogs.
/// </summary>
interface IBindingHost {
    void OnDialogConfirmed(ModalDialog dialog);
    void OnDialogDismissed(ModalDialog dialog);
}

/// <summary>
/// Binding is by reflection: BindProperty receives the target object and a PropertyInfo describing
/// the property to bind.
/// </summary>
interface IBinding {
    void BindProperty(object target, System.Reflection.PropertyInfo property);
    object Target
    {
        get;
    }
    string PropertyName
    {
        get;
    }
    bool IsValid
    {
        get;
    }
}

/// <summary>
/// Paths are split into a directory plus a file name on every call; copy, move and delete return
/// bool, leaving the meaning of false to the implementation.
/// </summary>
interface IFileSystem {
    string RootPath
    {
        get;
    }
    string GetDirectoryPath(string directory);
    System.Collections.Generic.List<string> ListFiles(string directory, string suffix, bool recursive);
    bool CopyFile(string source, string destination);
    System.IO.StreamWriter OpenWriter(string directory, string fileName);
    System.IO.StreamReader OpenReader(string directory, string fileName);
    bool FileExists(string directory, string fileName);
    bool MoveFile(string directory, string oldName, string newName);
    bool DeleteFile(string directory, string fileName);
}

/// <summary>
/// Unlike IFileSystem, members take a single path string rather than a directory and file name
/// pair.
/// </summary>
interface IHost {
    bool IsReadOnly
    {
        get;
    }
    System.Collections.Generic.List<string> ListFiles(string suffix, bool recursive);
    bool FileExists(string path);
    System.IO.StreamWriter OpenWriter(string path);
    System.IO.StreamReader OpenReader(string path);
    bool CopyDirectory(string source, string destination);
    bool DeleteDirectory(string path);
}

interface LogSinkBase {
    void Write(string message);
    void WriteError(string message);
}

/// <summary>
/// GetStrings takes unsigned width and height, so negative sizes cannot be passed.
/// </summary>
interface HostConsole {
    bool IsSmallScreen
    {
        get;
    }
    bool IsWideScreen
    {
        get;
    }
    string GameVersion
    {
        get;
    }
    string OSVersion
    {
        get;
    }
    string[] GetStrings(uint width, uint height);
    string GetCurrentMode();
    string ClipboardText
    {
        get;
    }
    void OpenTextEditor();
    bool IsArchive { get; }
    bool IsTouchEnabled { get; }
    bool IsVisible { get; }
    bool SupportsQuit { get; }
    bool SupportsSignIn { get; }
}

/// <summary>
/// Every SetValue has save defaulting to true, and each getter has one overload without a fallback
/// and one with it.
/// </summary>
interface ImageSource {
    System.Collections.Generic.List<string> GetKeys();
    int GetInt(string key);
    int GetInt(string key, int defaultValue);
    string GetString(string key);
    string GetString(string key, string defaultValue);
    void SetValue(string key, int value, bool save = true);
    void SetValue(string key, string value, bool save = true);
}

/// <summary>
/// Alpha is pinned to 0 and Additive follows as 1.
/// </summary>
enum BlendMode : int
{
    Alpha = 0,
    Additive
}

/// <summary>
/// Profiles are addressed by name for every operation, while GetProfileName maps a uint slot to a
/// name; valid slots are those below SlotCount.
/// </summary>
interface ISession {
    uint SlotCount
    {
        get;
    }
    string GetProfileName(uint slot);
    bool HasProfile(string name);
    bool DeleteProfile(string name);
    bool RenameProfile(string oldName, string newName);
    bool LoadProfile(string name);
    void SaveProfile(string name);
    void ClearAll();
    bool IsProfileLoaded
    {
        get;
    }
    string LastSavedName
    {
        get;
    }
}

/// <summary>
/// Hands the callee the sheet id together with an IEngineBase, whose AddFrame, AddAtlas and
/// Schedule methods take the same kind of uint id.
/// </summary>
delegate void PlaybackCallback(uint sheetId, IEngineBase engine);

/// <summary>
/// With these overloads, AddSheet(id, "a") binds the second method with repeat false, AddSheet(id,
/// "a", true) still binds it because it needs no defaults, and AddSheet(id, "a", true, true) binds
/// the third with restart false.
/// </summary>
interface ISettings {
    void AddSheet(uint sheetId, PlaybackCallback callback, bool repeat = false);
    void AddSheet(uint sheetId, string name, bool repeat = false);
    void AddSheet(uint sheetId, string name, bool repeat, bool nearest, bool restart = false);
    void AddSound(uint slot, string name, bool restart = false);
    void AddMusic(uint slot, string name);
    uint QueuedCount
    {
        get;
    }
    uint LoadedCount
    {
        get;
    }
    bool IsLoading();
    void DropPending();
}

/// <summary>
/// Sheet metrics are looked up by id and frame; text can be measured either by a registered uint
/// text id or by a StringBuilder, with spacing left null unless given. Renderer2 declares the same
/// four text-measure signatures.
/// </summary>
interface FrameSink {
    float MeasureWidth(uint id, uint frame);
    float MeasureHeight(uint id, uint frame);
    float MeasureOriginX(uint id, uint frame);
    float MeasureOriginY(uint id, uint frame);
    float MeasureLineSpacing(uint id, uint frame);
    RgbColor GetFrameColor(uint id, uint frame);
    float MeasureTextWidth(uint font, float scale, uint textId, System.Nullable<float> spacing = null);
    float MeasureTextHeight(uint font, float scale, uint textId);
    float MeasureTextWidth(uint font, float scale, System.Text.StringBuilder text, System.Nullable<float> spacing = null);
    float MeasureTextHeight(uint font, float scale, System.Text.StringBuilder text);
}

/// <summary>
/// AddFrame and AddAtlas share trailing repeat and nearest flags defaulting to false; SetMetrics
/// takes a KerningPair list and a glyph padding for one id.
/// </summary>
interface IEngineBase {
    void Unload(uint id);
    void AddFrame(uint id, uint frame, PixelBuffer buffer, bool repeat = false, bool nearest = false);
    void AddAtlas(uint id, PixelBuffer buffer, uint column, uint row, bool repeat = false, bool nearest = false);
    void Schedule(uint id, uint frame, PixelBuffer buffer, uint column, uint row);
    void SetMetrics(uint id, uint size, float lineSpacing, float baseline, System.Collections.Generic.List<KerningPair> kerning, uint glyphPadding);
    bool HasSheet(uint id);
}

/// <summary>
/// Text is stored as a string but returned as a StringBuilder, the type Renderer2.DrawTextLayout
/// and the measure methods accept.
/// </summary>
interface IRegistry {
    void SetText(uint id, string text);
    System.Text.StringBuilder GetText(uint id);
}

/// <summary>
/// GetModes is queried per QualityLevel value; CurrentMode and PendingMode are separate read-only
/// properties beside ChooseMode, ApplyMode and RestoreMode.
/// </summary>
interface Theme {
    ResolutionChoice CurrentMode
    {
        get;
    }
    ResolutionChoice PendingMode
    {
        get;
    }
    System.Collections.Generic.List<ResolutionChoice> GetModes(QualityLevel depth);
    void ChooseMode(ResolutionChoice choice);
    void ApplyMode();
    void RestoreMode();
    SimpleEngineDotNet.VideoModeVerticalSync VerticalSync
    {
        get;
        set;
    }
    bool SupportsModes
    {
        get;
    }
}

/// <summary>
/// Every member here takes strings, paths or nothing; none takes a drawing target.
/// </summary>
interface IRenderer {
    bool TrySignUp(string email);
    bool FilesEqual(string first, string second);
    string ReadAllText(string path);
    void Open(string path);
    void IncreaseScale();
    void DecreaseScale();
    void ToggleFullscreen();
}

/// <summary>
/// Under [Flags], bit 1 selects horizontal centring, 2 right, 4 vertical centring, 8 bottom and 16
/// no kerning, and named combinations are sums: Center and MiddleCenter are 1|4 = 5, BottomCenter
/// is 1|8 = 9, and an unnamed bottom-right is 2|8 = 10. None, Left and TopLeft all equal 0 and
/// other names share values too, so ToString may print any alias; compare values, not names.
/// </summary>
[System.Flags]
enum TextAlign : int
{
    None = 0, HorizontalCenter = 1, Center = 5, BottomCenter = 9, Left = 0, TopCenter = 1, Right = 2, TopLeft = 0, VerticalCenter = 4, Bottom = 8, NoKerning = 16,
    TopRight = 2, MiddleLeft = 4, MiddleCenter = 5, BottomLeft = 8
}

/// <summary>
/// Property names differ from their types, for example Output returns ITimed, Source returns
/// InputState and SoundOutput returns ClickInfo, so go by the declared type when looking for a
/// member. Two properties share the IFileSystem type.
/// </summary>
interface RunnerBase {
    long FrameCount
    {
        get;
    }
    /// <summary>
    /// This property is named InputState but returns Controller.
    /// </summary>
    Controller InputState
    {
        get;
    }
    HostConsole ActiveConsole
    {
        get;
    }
    LogSinkBase Log
    {
        get;
    }
    IRegistry Registry
    {
        get;
    }
    ISettings SettingsStore
    {
        get;
    }
    IFileSystem FileSystem2
    {
        get;
    }
    IFileSystem DocumentsFolder
    {
        get;
    }
    ISession Session
    {
        get;
    }
    ImageSource ProfileSettings
    {
        get;
    }
    ITimed Output
    {
        get;
    }
    FrameSink TextMeasurer
    {
        get;
    }
    /// <summary>
    /// In a declaration, type-name lookup ignores non-type members, so InputState here resolves to
    /// the interface declared below rather than to the property above.
    /// </summary>
    InputState Source
    {
        get;
    }
    ClickInfo SoundOutput
    {
        get;
    }
    IRenderer Renderer
    {
        get;
    }
    void ShowConsole();
    bool IsConsoleChild(Actor actor);
    void Shutdown();
}

/// <summary>
/// Buttons and touches are addressed by uint index, and each exposes both a down flag and a
/// BoundingBox state; dead zone and pointer position are floats.
/// </summary>
interface InputState {
    float ResetDeadZone();
    float DeadZone
    {
        get;
        set;
    }
    string GetControlName(SimpleEngineDotNet.FixedControl control);
    bool IsControlDown(SimpleEngineDotNet.FixedControl control);
    float GetControlValue(SimpleEngineDotNet.FixedControl control);
    bool IsReservedControl(SimpleEngineDotNet.FixedControl control);
    bool HasGamepad
    {
        get;
    }
    /// <summary>
    /// The 0u default is fixed at compile time from this signature, so calls without an argument
    /// always ask about button 0.
    /// </summary>
    bool IsButtonDown(uint button = 0u);
    float PointerX
    {
        get;
    }
    float PointerY
    {
        get;
    }
    BoundingBox GetButtonState(uint button = 0u);
    void ResetButtons();
    uint GetTouchCount();
    bool IsTouchDown(uint touch);
    float GetTouchX(uint touch);
    float GetTouchY(uint touch);
    BoundingBox GetTouchState(uint touch);
    void ResetTouches();
}

/// <summary>
/// Master and music volume each have a readable and writable property plus a Reset method returning
/// float. The Faded play variants add range and distance arguments, and every play method defaults
/// pitch to 1. MusicPitch can only be set.
/// </summary>
interface ClickInfo {
    float ResetMasterVolume();
    float MasterVolume
    {
        get;
        set;
    }
    void PlayTone(uint channel, uint sound, float volume, float pitch = 1f);
    void PlayToneFaded(uint channel, uint sound, float volume, float range, float distance, float pitch = 1f);
    void PlayVoice(uint channel, uint sound, float volume, float pitch = 1f);
    void PlayVoiceFaded(uint channel, uint sound, float volume, float range, float distance, float pitch = 1f);
    float ResetMusicVolume();
    float MusicVolume
    {
        get;
        set;
    }
    void PlayMusic(uint track, float volume, float fadeTime, bool restart);
    bool IsMusicPlaying(uint track);
    float MusicPosition
    {
        get;
    }
    float MusicLength
    {
        get;
    }
    float MusicPitch
    {
        set;
    }
    float PrimaryMusicVolume
    {
        get;
    }
    float SecondaryMusicVolume
    {
        get;
    }
}

/// <summary>
/// Draw calls address art by sheet id and frame, take a TextStyle, and optionally a colour; text is
/// drawn from either a registered uint id or a StringBuilder, positioned in a box by a TextAlign
/// value.
/// </summary>
interface Renderer2 {
    void Clear(RgbColor color);
    void SetTint(RgbaColor color);
    HitTestTarget Bounds
    {
        get;
    }
    void SetClipRect(float x, float y, float width, float height);
    void ResetClip();
    void DrawPointer();
    void DrawCell(uint sheetId, uint frame, float x, float y, float size, TextStyle style);
    void DrawStretched(uint sheetId, uint frame, float x1, float y1, float x2, float y2, float width, TextStyle style);
    void DrawCell(uint sheetId, uint frame, float x, float y, float size, TextStyle style, RgbaColor color);
    void DrawStretched(uint sheetId, uint frame, float x1, float y1, float x2, float y2, float width, TextStyle style, RgbaColor color);
    void DrawTile(uint sheetId, uint frame, float x, float y, TextStyle style);
    void DrawTile(uint sheetId, uint frame, float x, float y, float angle, float scale, TextStyle style);
    void DrawTile(uint sheetId, uint frame, float x, float y, float angle, float scaleX, float scaleY, TextStyle style);
    void DrawTile(uint sheetId, uint frame, float x, float y, TextStyle style, RgbaColor color);
    void DrawTile(uint sheetId, uint frame, float x, float y, float angle, float scale, TextStyle style, RgbaColor color);
    void DrawTile(uint sheetId, uint frame, float x, float y, float angle, float scaleX, float scaleY, TextStyle style, RgbaColor color);
    void DrawBatch(SpriteBatch batch);
    void DrawSheet(uint sheetId, float x, float y, float scale, TextStyle style);
    void DrawSheetWithFrameBox(uint sheetId, float x, float y, float scale, TextStyle style, uint frame, RgbaColor color);
    void DrawQuad(float x, float y, float width, float height, TextStyle style, RgbaColor color);
    /// <summary>
    /// Corner colours here run clockwise, topLeft, topRight, bottomRight, bottomLeft, unlike
    /// IRenderTarget.DrawRectGradient.
    /// </summary>
    void DrawGradientQuad(float x, float y, float width, float height, TextStyle style, RgbaColor topLeft, RgbaColor topRight, RgbaColor bottomRight, RgbaColor bottomLeft);
    void DrawSolidQuad(float x, float y, float width, float height, RgbColor color, float alpha);
    void DrawLine(float x1, float y1, float x2, float y2, float width, TextStyle style, RgbaColor color);
    void DrawTextAligned(uint fontId, float size, float x, float y, float width, float height, uint textId, TextAlign align, TextStyle style, RgbaColor color, System.Nullable<float> spacing = null);
    void DrawTextLayout(uint fontId, float size, float x, float y, float width, float height, System.Text.StringBuilder text, TextAlign align, TextStyle style, RgbaColor color, bool showCursor = false, System.Nullable<float> spacing = null);
    float MeasureTextWidth(uint fontId, float size, uint textId, System.Nullable<float> spacing = null);
    float MeasureTextHeight(uint fontId, float size, uint textId);
    float MeasureTextWidth(uint fontId, float size, System.Text.StringBuilder text, System.Nullable<float> spacing = null);
    float MeasureTextHeight(uint fontId, float size, System.Text.StringBuilder text);
    void DrawMarkers(float size, RgbaColor color, uint fontId);
}

/// <summary>
/// Reached through Renderer2.Bounds and ITimed.Camera; MoveTo and Resize each take three
/// coordinates while the edge properties are read-only.
/// </summary>
interface HitTestTarget {
    void MoveTo(float x, float y, float z);
    void Resize(float x, float y, float z);
    float Left
    {
        get;
    }
    float Right
    {
        get;
    }
    float Top
    {
        get;
    }
    float Bottom
    {
        get;
    }
    float CenterX
    {
        get;
    }
    float CenterY
    {
        get;
    }
    float Width
    {
        get;
    }
    float Height
    {
        get;
    }
    bool IntersectsCircle(float x, float y, float radius);
    bool IntersectsBox(float x1, float y1, float x2, float y2, float margin);
    bool IntersectsRect(float x, float y, float width, float height);
    bool IntersectsRect(float x, float y, float width, float height, float margin);
}

/// <summary>
/// Its parameters repeat ITimed.SetPointer's sheet, frame, scale, style and colour, with a leading
/// Renderer2 and position, so SetPointerDrawer can hand a custom handler the same pointer settings.
/// </summary>
delegate void DrawHandler(Renderer2 target, float x, float y, uint sheet, uint frame, float scale, TextStyle style, RgbaColor color);

/// <summary>
/// SetPointerDrawer installs a DrawHandler and ResetPointerDrawer takes no argument.
/// </summary>
interface ITimed {
    HitTestTarget Camera
    {
        get;
    }
    void SetPointer(uint sheet, uint frame, float scale, TextStyle style, RgbaColor color);
    void SetPointerDrawer(DrawHandler handler);
    void ResetPointerDrawer();
    void Exit();
    void SetPaused(bool paused);
    Theme DisplayModes
    {
        get;
    }
    int ScreenScale
    {
        get;
        set;
    }
    void Update();
    void ReleaseFocus();
    void SetFocusLocked(bool locked);
    void BeginTextInput(bool sendOnBlur);
    void ToggleFullscreen();
}

/// <summary>
/// Inherits every ClickInfo member and IDisposable, so implementers must also provide Dispose and
/// instances work in a using statement.
/// </summary>
interface IVoiceMixer : ClickInfo, System.IDisposable {
    bool IsSoundLoaded(uint sound);
    void UnloadSound(uint sound);
    void LoadSound(uint sound, string path);
    bool IsMusicLoaded(uint track);
    void UnloadMusic(uint track);
    void LoadMusic(uint track, string path);
    void PauseAll();
    void ResumeAll();
    void UpdateVoices();
    void UpdateMusic();
    void StartVoice(uint channel, uint sound, float volume, float pitch);
}

/// <summary>
/// A value type: assignment copies both fields, and a default instance has X and Y at 0.
/// </summary>
struct IntPoint {
    public int X;
    public int Y;
}

namespace SimpleEngineDotNet {
    /// <summary>
    /// CodeAttribute numbers 2000000001 to 2000000007 equal EngineTextCode.Code1 to Code7
    /// numerically, one per colour in declaration order.
    /// </summary>
    internal enum Colors : int
    {
        [CodeAttribute(2000000001u)]
        Red,
        [CodeAttribute(2000000002u)]
        Green,
        [CodeAttribute(2000000003u)]
        Blue,
        [CodeAttribute(2000000004u)]
        Yellow,
        [CodeAttribute(2000000005u)]
        Cyan,
        [CodeAttribute(2000000006u)]
        Magenta,
        [CodeAttribute(2000000007u)]
        White
    }
}
#pragma warning restore 1591
