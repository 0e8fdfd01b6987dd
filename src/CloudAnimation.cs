/*
 * Drifts a cloud sideways at a random 10 to 30 units per second in a random direction. When it
 * leaves the x range, it is moved to a random height between minPositionY and maxPositionY and
 * placed on the edge matching its new direction.
 */
using UnityEngine;

public class CloudAnimation : MonoBehaviour {
	public float speed;

	public UNIT_DIRECTION direction;
	public float maxPositionX = 650;
	public float minPositionX = -650;

	public float maxPositionY = 650;
	public float minPositionY = 420;

	// Use this for initialization
	void Start () {
		speed = Random.Range(10f,30f);
		direction = Util.RandomEnumValue<UNIT_DIRECTION>();
	}
	
	// Update is called once per frame
	void Update () {
		// Casts the direction to int and uses it as the multiplier, so movement depends on
		// UNIT_DIRECTION's numeric values.
		transform.Translate((int)direction * speed * Time.deltaTime, 0, 0);

		if(transform.localPosition.x > maxPositionX){
			ResetPosition();
		}
		
		if(transform.localPosition.x < minPositionX){
			ResetPosition();
		}

	}

	public void ResetPosition(){
		transform.SetLocalY(Random.Range(minPositionY, maxPositionY));
		speed = Random.Range(10f,30f);
		direction = Util.RandomEnumValue<UNIT_DIRECTION>();
		if(direction == UNIT_DIRECTION.Left){
			transform.SetLocalX(minPositionX);
		}else{
			transform.SetLocalX(maxPositionX);
		}
	}
}
