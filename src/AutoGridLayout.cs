/*
 * Grid layout that sizes its cells so a fixed number of columns, or of rows, exactly fills the
 * rect. The other count follows from the child count, and spacing and padding are taken out before
 * dividing.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[AddComponentMenu("Layout/Auto Grid Layout Group", 152)]
public class AutoGridLayout : GridLayoutGroup
{
    [SerializeField]
    bool m_IsColumn = false;
    [SerializeField]
    int m_Column = 1;
    [SerializeField]
    int m_Row = 1;

    /// <summary>
    /// Runs the base pass, then overwrites cellSize. Example: column mode with 3 columns and 7
    /// children gives ceil(7/3) = 3 rows. A width of 300 with spacing.x 10 and no padding then
    /// gives (300 - 2*10) / 3 ≈ 93.3 per cell.
    /// </summary>
    public override void CalculateLayoutInputHorizontal()
    {
        base.CalculateLayoutInputHorizontal();

        float m_x = -1;
        float m_y = -1;

        //Calculate the row and column
        if (m_IsColumn)
        {
            m_x = m_Column;
            // A count of zero or less is treated as 1.
            if (m_x <= 0)
            {
                m_x = 1;
            }

            m_y = Mathf.CeilToInt((float)transform.childCount / m_x);
        }
        else
        {
            m_y = m_Row;
            if (m_y <= 0)
            {
                m_y = 1;
            }

            m_x = Mathf.CeilToInt((float)transform.childCount / m_y);
        }

        //Caculate the height
        float m_Height = rectTransform.rect.height - (m_y - 1) * spacing.y - (padding.top + padding.bottom);
        //Caculate the width
        float m_Width = rectTransform.rect.width - (m_x - 1) * spacing.x - (padding.right + padding.left);

        //Calculate the size of the child
        cellSize = new Vector2(m_Width / m_x, m_Height / m_y);
    }
}
