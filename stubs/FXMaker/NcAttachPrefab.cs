// Stand-in of FXMaker's NcAttachPrefab for running the game's scripts outside Unity (not FXMaker's code).
public class NcAttachPrefab : UnityEngine.MonoBehaviour
{
    public float m_fPrefabLifeTime;
}
