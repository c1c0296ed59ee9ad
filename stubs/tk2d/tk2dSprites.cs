// Replacement for the 2D toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite): only
// the members the game calls. They keep their colour and size; nothing is drawn.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] Color _color = Color.white;

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

/// <summary>A nine-sliced sprite whose size is set in pixels rather than by scaling.</summary>
public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions = new Vector2(50f, 50f);

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set { _dimensions = value; }
	}
}

/// <summary>A sprite atlas. Named by the game's ISpriteCollectionForceBuild; the stand-in holds no sprites.</summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
}
