/*
 * Component holding two ShipDataObject references, ShipData and EnemyData.
 */
using UnityEngine;

public class ShipObject : MonoBehaviour
{
	public ShipDataObject ShipData;
	public ShipDataObject EnemyData;
}
