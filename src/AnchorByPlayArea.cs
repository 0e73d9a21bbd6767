using UnityEngine;

/// <summary>
/// Keeps this object (a wall) against one side of the play area, offset outwards, when the play
/// area is resized. Only the coordinate across that side is changed.
/// </summary>
public class AnchorByPlayArea : MonoBehaviour
{
    public enum Side
    {
        Top,
        Bottom,
        Left,
        Right
    }

    [SerializeField]
    private BoxCollider2D m_PlayArea;
    [SerializeField]
    private Side m_Side;
    [SerializeField]
    private float m_Offset;

    public void UpdatePlayArea()
    {
        if (m_PlayArea == null)
        {
            return;
        }

        Vector3 center = m_PlayArea.transform.position + (Vector3)m_PlayArea.offset;
        float halfWidth = m_PlayArea.size.x * 0.5f;
        float halfHeight = m_PlayArea.size.y * 0.5f;
        Vector3 pos = transform.position;

        switch (m_Side)
        {
            case Side.Top:
                pos.y = center.y + halfHeight + m_Offset;
                break;
            case Side.Bottom:
                pos.y = center.y - halfHeight - m_Offset;
                break;
            case Side.Left:
                pos.x = center.x - halfWidth - m_Offset;
                break;
            case Side.Right:
                pos.x = center.x + halfWidth + m_Offset;
                break;
        }

        transform.position = pos;
    }
}
