/*
 * Spawns a supply drone under this launcher each time Game.inst raises onDroneRequest. The handler
 * is subscribed while the component is enabled, and a null kit selects the default drone.
 */
using UnityEngine;

public class SupplyDroneLauncher : MonoBehaviour {
	
	public SupplyDrone _defaultDrone;
	public float _speedRelativeOffsetX = -5f;
	private DroneRequest _onDroneRequest;
	
	private void OnEnable() {
		Game.inst.onDroneRequest += _onDroneRequest = (KitDef drone) => {
			Game.inst.analytics.NewEvent("drone:invoked:" + (drone == null ? "(default)" : drone.id), 0);
			// Places the launcher ahead by the current running speed, so a speed of 12 with the
			// offset of -5 puts the drone at local x 7.
			this.transform.localPosition = new Vector3(_speedRelativeOffsetX+Game.inst.runningSpeed, 0, 0);
			SupplyDrone sup = Instantiate(drone == null ? _defaultDrone : drone.prefab.GetComponent<SupplyDrone>()) as SupplyDrone;
			sup.transform.parent = this.transform;
			sup.transform.localPosition = Vector3.zero;
			// A kit's initValue is truncated to int, while a null kit uses
			// Game.inst.droneDefaultAmount.
			sup.amount = drone == null ? Game.inst.droneDefaultAmount : (int)drone.initValue;
		};
	}

	private void OnDisable() {
		Game.inst.onDroneRequest -= _onDroneRequest;
	}
}
