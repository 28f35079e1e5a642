// Stands in for 2D Toolkit (tk2dBaseSprite/tk2dSprite, tk2dSpriteCollectionData), the game's
// tk2dProgressBar and its tkTweenAlpha add-on. No drawing: sprite names, bar values and alphas are kept.
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSpriteCollectionData : MonoBehaviour { }

public class tk2dBaseSprite : MonoBehaviour
{
	tk2dSpriteDefinition mSprite = new tk2dSpriteDefinition();
	public tk2dSpriteDefinition CurrentSprite { get { return mSprite; } }

	/// <summary>Shows the named sprite of the collection; the collection's art is not here, so only the name is kept.</summary>
	public bool SetSprite(string spriteName)
	{
		mSprite = new tk2dSpriteDefinition { name = spriteName };
		return true;
	}
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dProgressBar : MonoBehaviour
{
	float mValue;
	public float Value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

/// <summary>Fades alpha from "from" to "to" over duration seconds once added, then disables itself.</summary>
public class tkTweenAlpha : MonoBehaviour
{
	public float from, to = 1f, duration = 1f;
	public float alpha;
	float elapsed;

	void Update()
	{
		elapsed += Time.deltaTime;
		alpha = duration > 0f ? Mathf.Lerp(from, to, elapsed / duration) : to;
		if (elapsed >= duration) enabled = false;
	}
}
