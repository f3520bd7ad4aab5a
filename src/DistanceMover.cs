/*
 * Moves this object along a fixed line from its anchor, scaling its distance by how far the target
 * is from the target's anchor.
 */
using UnityEngine;

public partial class DistanceMover : MonoBehaviour
{
	public GameObject target;
	private float _direction = 0;
	private float _defaultDistance = 0;
	private float _targetDefaultDistance = 0;

	private void Start()
	{
		Vector2 initialPosition = transform.localPosition;
		_direction = Mathf.Atan2(-anchor.y, -anchor.x);
		_defaultDistance = anchor.magnitude;

		_anchorLocalPosition = initialPosition + anchor;

		_targetAnchorLocalPosition = (Vector2)(target.transform.localPosition) + targetAnchor;
		_targetDefaultDistance = targetAnchor.magnitude;

		_unit = (-anchor).normalized;
	}

	private void Update()
	{
		float distanceFromTargetAnchor = ((new Vector2(target.transform.localPosition.x, target.transform.localPosition.y)) - _targetAnchorLocalPosition).magnitude;

		// The ratio is 1 at start, leaving this object in place; with anchor (3,4), length 5, a
		// target at half distance puts it 2.5 from the anchor point.
		float distancePercent = distanceFromTargetAnchor / _targetDefaultDistance;
		float newMagnitude = _defaultDistance * distancePercent;
		
		Vector2 dir = _unit * newMagnitude;
		transform.localPosition = _anchorLocalPosition + dir;
	}
}
