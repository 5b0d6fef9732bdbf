/*
 * A ScriptableObject asset holding per-scene settings read by the scene controller: whether the
 * scene was visited, comic options, the start delay, and the opening panel's text lines and
 * picture.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SceneInfo", menuName = "Scriptable Objects/SceneInfo")]
public class SceneInfo : ScriptableObject
{
    /// <summary>
    /// Written only through MarkVisitedOrNot; since this is an asset, the value persists across
    /// scene loads while the game runs.
    /// </summary>
    [SerializeField]
    bool visited;

    [SerializeField]
    [Space]
    [Header("is there comic playing after task completion?")]
    bool withComics;
    [SerializeField]
    int comicsIndex;
    /// <summary>
    /// Seconds the scene waits before the player may move, from 0.5 to 4.
    /// </summary>
    [SerializeField]
    [Range(0.5f, 4f)]
    float secondsWaitAtStart;

    [SerializeField]
    [Space]
    [Header("Displayed for a moment when the scene is opening")]
    [TextArea(1, 10)]
    string[] startScenePanelText;
    [SerializeField]
    Sprite startScenePanelPic;

    /// <summary>
    /// Not serialized, so SavePlayerPosition only holds the position in memory.
    /// </summary>
    Vector3 playerPosition;

    public bool Visited { get => visited; }
    public bool WithComics { get => withComics; }
    public int ComicsIndex { get => comicsIndex; }
    public float SecondsWaitingAtStart { get => secondsWaitAtStart; }
    public string[] StartScenePanelText { get => startScenePanelText; }
    public Sprite StartScenePanelPic { get => startScenePanelPic; }

    public void MarkVisitedOrNot(bool _visitedOrNot) { visited = _visitedOrNot; }

    public void SavePlayerPosition(Vector3 _position) { playerPosition = _position; }
}
