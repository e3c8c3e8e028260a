/*
 * Draws a combo box whose rows can each show an image from an ImageList to the left of the item
 * text. AddItem, InsertItem, ReplaceItemAt, RemoveItemAt and ClearItems change Items and, in the
 * same call, a side dictionary that maps each item object to its image index. OnDrawItem reads
 * that dictionary for each row it paints. Items that compare equal share one dictionary entry, so
 * the last index given for such an item wins.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System;

/// <summary>
/// Combobox with icons.
/// It will work only and only if DrawMode is set to OwnerDrawFixed.
/// </summary>
public class DropDownComboBox : ComboBox
{
    // Images collection containing everything
    private ImageList m_imageList = new ImageList();

    // Store Image Index of every item so one can remove them/insert them
    private readonly Dictionary<object, int> m_imageIndexSource = new Dictionary<object, int>();
    
    // Gap between image and text
    private const int c_imageGap = 1;

    public DropDownComboBox()
    {
        // In Normal draw mode the system paints the rows and OnDrawItem is not called, so no
        // images would appear.
        DrawMode = DrawMode.OwnerDrawFixed;
    }

    public ImageList GetImageList()
    {
        return m_imageList;
    }

    public void SetImageList(ImageList imageList)
    {
        // Stored image indexes are not remapped, so they must still match the order of the new
        // list.
        m_imageList = imageList;
    }

    public void AddItem(object item, int imageIndex)
    {
        if (m_imageIndexSource.ContainsKey(item))
        {
            m_imageIndexSource[item] = imageIndex;
        }
        else
        {
            m_imageIndexSource.Add(item, imageIndex);
        }

        Items.Add(item);
    }

    public void RemoveItemAt(int removeIndex)
    {
        // Out-of-range indexes return quietly instead of throwing.
        if (removeIndex < 0 || removeIndex > Items.Count - 1)
        {
            return;
        }
        // The dictionary entry is removed first, while Items[removeIndex] still refers to the item
        // being dropped.
        m_imageIndexSource.Remove(Items[removeIndex]);
        Items.RemoveAt(removeIndex);
    }

    public void ReplaceItemAt(int removeIndex, object item, int imageIndex)
    {
        // Remove item
        m_imageIndexSource.Remove(Items[removeIndex]);
        
        // Change it to new one
        if (m_imageIndexSource.ContainsKey(item))
        {
            m_imageIndexSource[item] = imageIndex;
        }
        else
        {
            m_imageIndexSource.Add(item, imageIndex);
        }
        
        Items[removeIndex] = item;
    }

    public void InsertItem(int insertIndex, object item, int imageIndex)
    {
        // Adding image
        if (m_imageIndexSource.ContainsKey(item))
        {
            m_imageIndexSource[item] = imageIndex;
        }
        else
        {
            m_imageIndexSource.Add(item, imageIndex);
        }

        Items.Insert(insertIndex, item);
    }

    // Clears combobox and image indexes
    public void ClearItems()
    {
        m_imageIndexSource.Clear();
        Items.Clear();
    }

    protected override void OnDrawItem(DrawItemEventArgs drawItem)
    {
        // Fill Background
        drawItem.DrawBackground();
        drawItem.DrawFocusRectangle();

        using(Brush textBrush  = Enabled ? new SolidBrush(drawItem.ForeColor) : new SolidBrush(SystemColors.InactiveCaption)
            , backBrush = Enabled ? new SolidBrush(drawItem.BackColor) : new SolidBrush(SystemColors.Control))
        {
            // Index is -1 when the edit area is painted with no item selected; the control's Text
            // is drawn there, indented like item text so the two line up.
            if (drawItem.Index < 0)
            {
                drawItem.Graphics.FillRectangle(backBrush, drawItem.Bounds);
                drawItem.Graphics.DrawString(Text, drawItem.Font, textBrush, drawItem.Bounds.Left + m_imageList.ImageSize.Width + c_imageGap, drawItem.Bounds.Top + c_imageGap);
            }
            else
            {
                drawItem.Graphics.FillRectangle(backBrush, drawItem.Bounds);
                
                if (m_imageIndexSource.ContainsKey(Items[drawItem.Index]))
                {
                    var imageIndex = m_imageIndexSource[Items[drawItem.Index]];
                    // An index of -1 or one past the end of the list draws no image, but the text
                    // is still indented. With 16-pixel images and a gap of 1, text starts 17
                    // pixels right of Bounds.Left and 1 pixel below Bounds.Top.
                    if (GetImageList().Images.Count > imageIndex && imageIndex > -1)
                    {
                        GetImageList().Draw(drawItem.Graphics, drawItem.Bounds.Left, drawItem.Bounds.Top, imageIndex);
                    }
                    drawItem.Graphics.DrawString(Items[drawItem.Index].ToString(), drawItem.Font, textBrush, drawItem.Bounds.Left + m_imageList.ImageSize.Width + c_imageGap, drawItem.Bounds.Top + c_imageGap);
                }
                else
                {
                    // Items with no dictionary entry, such as ones added straight to Items, get
                    // the same indented text and no image.
                    drawItem.Graphics.DrawString(Items[drawItem.Index].ToString(), drawItem.Font, textBrush, drawItem.Bounds.Left + m_imageList.ImageSize.Width + c_imageGap, drawItem.Bounds.Top + c_imageGap);
                }
            }
            // Runs after the custom painting, so DrawItem handlers can draw over it.
            base.OnDrawItem(drawItem);
        }
    }
}
