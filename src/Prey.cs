/*
 * Holds the single best prey target for the AI and its score. Point and IsAlive read the stored
 * entity, so they need a target set; Clear leaves it null with zero interest.
 */
using UnityEngine;

public class Prey
{
	private Entity entity { get; set; }

	public Vector2 Point => entity.Position;

	public float Interest { get; private set; }
	public bool IsAlive => entity.IsAlive;

	public void Set(Entity entity, float interest)
	{
		this.entity = entity;
		Interest = interest;
	}

	public void Clear()
	{
		Set(null, 0f);
	}
}
