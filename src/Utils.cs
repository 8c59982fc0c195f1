/*
 * Helpers for OnGUI layout on a screen of any height, with sizes given in units of a screen
 * CGameCamera.FIXED_HEIGHT tall.
 */
using UnityEngine;

public static class Utils
{
    public static Rect GetRect(Vector3 position, Vector2 size)
    {
        Vector3 screenPosition = Camera.main.WorldToScreenPoint(position);
        float scale = Screen.height / CGameCamera.FIXED_HEIGHT;
        float width = size.x * scale;
        float height = size.y * scale;

        // The rect is centred on the world point, and screen y is flipped because GUI y runs
        // downward. Size scales with screen height, so a screen twice FIXED_HEIGHT turns 600x100
        // into 1200x200.
        return new Rect(screenPosition.x - width * 0.5f, Screen.height - screenPosition.y - height * 0.5f, width, height);
    }

    public static void FixFontSize(ref GUIStyle style, float fontSize)
    {
        // A null style is replaced with a new one, which is why the style is passed by ref.
        if (style == null)
        {
            style = new GUIStyle();
        }
        style.fontSize = (int)(fontSize * Screen.height / CGameCamera.FIXED_HEIGHT);
    }

    public static Matrix4x4 GetGuiRotMatrix(float angle)
    {
        Vector3 center = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
        Quaternion rotation = Quaternion.Euler(0f, 0f, angle);
        Matrix4x4 rotationMatrix = Matrix4x4.TRS(Vector3.zero, rotation, Vector3.one);

        // The translation moves the rotated centre back onto itself, so the GUI rotates about the
        // screen centre.
        return Matrix4x4.TRS(center - rotationMatrix.MultiplyPoint(center), rotation, Vector3.one);
    }

    public static Vector2 GetVector2(Vector3 vector)
    {
        return new Vector2(vector.x, vector.y);
    }

    public static Vector3 AddVector2(Vector3 vector, Vector2 add)
    {
        return new Vector3(vector.x + add.x, vector.y + add.y, vector.z);
    }
}
