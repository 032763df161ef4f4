// Stand-in for 2D Toolkit's sprite, a renderer part: it only keeps the sprite's name and tint.
using UnityEngine;

public class tk2dSprite : Component {
    public Color color = new Color(1, 1, 1, 1);
    public string spriteName;

    public void SetSprite(string name) {
        spriteName = name;
    }
}
