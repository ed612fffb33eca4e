/*
 * Acts as a static message hub. Game objects subscribe handlers to the public static events, and
 * any other code raises those events through the matching static methods, so senders and receivers
 * never hold references to each other. Each raising method checks its event for null before
 * invoking it, so raising an event that has no subscribers does nothing. Some events carry an
 * answer back, either as a handler's return value or through an Action callback that the handler
 * calls. Because the events are static, they keep their handlers until those handlers are removed,
 * which GameManager, PickupManager and SubmarineFire do in OnDisable.
 */
using System;
using BehaviorDesigner.Runtime;

/// <summary>
/// handles broadcasting our events to registered objects
/// </summary>
public class EventManager
{
    #region Delegates

    /// <summary>
    /// Signature with no arguments and no result, used for plain notifications such as fire, zoom,
    /// wave animation, mission and menu events.
    /// </summary>
    public delegate void Event();

    /// <summary>
    /// One-argument notification; most events pass a float, int, Transform, Vector or callback
    /// through it.
    /// </summary>
    public delegate void GenericDelegate<T>(T item);

    /// <summary>
    /// Two-argument notification, used for ship size, pickups and special weapon type with count.
    /// </summary>
    public delegate void GenericDoubleDelegate<T, Y>(T item1, Y item2);

    /// <summary>
    /// Query with no argument; the handler's return value goes back to the raiser, as in
    /// RequestDifficulty.
    /// </summary>
    public delegate T GenericReturn<T>();

    /// <summary>
    /// Query that takes and returns the same type; the player, projectile and enemy requests hand
    /// an object in and get one back.
    /// </summary>
    public delegate T ReturnDelegate<T>(T item);

    /// <summary>
    /// Query whose argument type Y differs from its result T; for example, ReturnDelegate&lt;float,
    /// SpecialType&gt; maps a SpecialType to a float damage value.
    /// </summary>
    public delegate T ReturnDelegate<T, Y>(Y item);

    #endregion

    #region Events

               #region Movement Input
    /// <summary>
    /// Raw driving input values, raised each time UpdateSteeringInput, UpdateThrottleInput or
    /// UpdateBrakeInput is called.
    /// </summary>
    public static event GenericDelegate<float> OnSteeringInputChanged;
    
    public static event GenericDelegate<float> OnThrottleInputChanged;
    
    public static event GenericDelegate<float> OnBrakeInputChanged;

    /// <summary>
    /// Button presses carry no value, so these events use the parameterless signature.
    /// </summary>
    public static event Event OnFireInput;

    public static event Event OnZoomInput;

    /// <summary>
    /// The Set pair is raised once from GameManager.Start with the accelerometer reading at
    /// startup, while the Changed pair below is raised through the Update methods.
    /// </summary>
    public static event GenericDelegate<float> OnXAccelerationSet;

    public static event GenericDelegate<float> OnYAccelerationSet;

    public static event GenericDelegate<float> OnXAccelerationChanged;

    public static event GenericDelegate<float> OnYAccelerationChanged;

    /// <summary>
    /// Invoking a null event throws a NullReferenceException, so every raising method checks for
    /// subscribers first and otherwise returns without effect.
    /// </summary>
    public static void UpdateSteeringInput(float input)
    {
        if (OnSteeringInputChanged != null)
            OnSteeringInputChanged(input);
    }

    public static void UpdateThrottleInput(float input)
    {
        if (OnThrottleInputChanged != null)
            OnThrottleInputChanged(input);
    }

    public static void UpdateBrakeInput(float input)
    {
        if (OnBrakeInputChanged != null)
            OnBrakeInputChanged(input);
    }

    public static void FireInput()
    {
        if (OnFireInput != null)
            OnFireInput();
    }

    public static void ZoomInput()
    {
        if (OnZoomInput != null)
            OnZoomInput();
    }

    public static void SetXAcceleration(float input)
    {
        if (OnXAccelerationSet != null)
            OnXAccelerationSet(input);
    }

    public static void SetYAcceleration(float input)
    {
        if (OnYAccelerationSet != null)
            OnYAccelerationSet(input);
    }

    public static void UpdateXAcceleration(float input)
    {
        if (OnXAccelerationChanged != null)
            OnXAccelerationChanged(input);
    }

    public static void UpdateYAcceleration(float input)
    {
        if (OnYAccelerationChanged != null)
            OnYAccelerationChanged(input);
    }

    #endregion

         #region Game System

               #region Registration

    /// <summary>
    /// these events are used to link the Enemy with it's target for spawning enemies, targetting, etc
    /// </summary>
    public static event GenericDelegate<UnityEngine.Transform> OnRegisterPlayer;

    /// <summary>
    /// Returns a Transform from the handler; if several handlers subscribe, the caller only gets
    /// the last one's result, because a multicast delegate returns the value of its final call.
    /// </summary>
    public static event ReturnDelegate<UnityEngine.Transform> OnRequestPlayer;

    public static event GenericDelegate<UnityEngine.Transform> OnRegisterEnemy;
    
    public static event GenericDelegate<UnityEngine.Transform> OnRegisterTargetEnemy;

    public static event GenericDelegate<UnityEngine.Transform> OnRegisterAlly;

    /// <summary>
    /// Pairs a ship's Transform with its size value so a listener can store both together.
    /// </summary>
    public static event GenericDoubleDelegate<UnityEngine.Transform, float> OnRegisterShipSize;

    /// <summary>
    /// Callback-style query: the handler receives the Action and calls it with the answer; with no
    /// subscriber the callback is never run.
    /// </summary>
    public static event GenericDelegate<Action<UnityEngine.Vector2>> OnRequestTargettingLocation;
    
    public static event GenericDelegate<UnityEngine.Transform> OnTargetChanged;

    public static event GenericDelegate<UnityEngine.Vector2> OnAimPositionChanged;
    
    public static event GenericDelegate<Action<UnityEngine.Transform>> OnRequestTarget;

    public static event GenericDelegate<float> OnGunsFired;

    public static event GenericDelegate<float> OnCameraYawChanged;

    public static event GenericDelegate<float> OnCameraPitchChanged;

    /// <summary>
    /// Projectile spawning runs through this returning event; GameManager also uses it to spawn its
    /// destroyed-enemy effect.
    /// </summary>
    public static event ReturnDelegate<UnityEngine.GameObject> OnRequestSpawnProjectile;

    public static event GenericDelegate<UnityEngine.GameObject> OnDespawnProjectile;

    public static event GenericDelegate<float> OnPlayerHealthChanged;

    public static event GenericDelegate<float> OnPlayerSpeedChanged;

    public static event GenericDelegate<UnityEngine.Vector3> OnDropPickup;
    
    /// <summary>
    /// The float carries the amount tied to the picked-up PickupType.
    /// </summary>
    public static event GenericDoubleDelegate<PickupType, float> OnPickup;

    /// <summary>
    /// The handler reports a special weapon count by calling the supplied Action with a type and
    /// amount.
    /// </summary>
    public static event GenericDelegate<Action<SpecialType, int>> OnRequestSpecialAmount;

    /// <summary>
    /// SubmarineFire listens here and answers a valid torpedo click by raising OnSpecialUsed.
    /// </summary>
    public static event GenericDoubleDelegate<SpecialType, int> OnSpecialClick;

    public static event GenericDoubleDelegate<SpecialType, int> OnSpecialUsed;

    /// <summary>
    /// Returns the damage for a SpecialType; as with the other returning events, only the last
    /// subscriber's value reaches the caller.
    /// </summary>
    public static event ReturnDelegate<float, SpecialType> OnRequestSpecialDamage;

    public static event ReturnDelegate<UnityEngine.GameObject> OnRequestEnemy;

    public static event GenericDelegate<UnityEngine.Transform> OnShipRecycle;

    public static event Event OnPlayerKilled;

    public static event GenericDelegate<UnityEngine.Transform> OnEnemyKilled;


    public static event GenericDelegate<UnityEngine.Transform> OnAllyKilled;


    /// <summary>
    /// Register and unregister form a pair, so a listener can add and later remove the same
    /// destination Transform.
    /// </summary>
    public static event GenericDelegate<UnityEngine.Transform> OnRegisterDestination;

    public static event GenericDelegate<UnityEngine.Transform> OnUnregisterDestination;
    #endregion

               #region Waves

    /// <summary>
    /// Wave events carry the wave index as an int.
    /// </summary>
    public static event GenericDelegate<int> OnWaveStart;

    public static event GenericDelegate<int> OnWaveClear;

    public static event GenericDelegate<int> OnWaveFailed;

    /// <summary>
    /// Sent once a wave clear or fail animation ends, separate from the wave result events above.
    /// </summary>
    public static event Event OnWaveClearAnimationFinished;

    public static event Event OnWaveFailAnimationFinished;

    public static event Event OnEmergencyRepairShip;

    public static event Event OnRestartEndless;

    #endregion

               #region Missions

    public static event Event OnMissionComplete;

    public static event Event OnMissionFail;

    public static event GenericDelegate<int> OnSetCampaign;

    public static event GenericDelegate<int> OnSetMission;

    /// <summary>
    /// Carries a Behavior Designer SharedInt rather than a plain int, so the value can be used as a
    /// behaviour tree variable.
    /// </summary>
    public static event GenericDelegate<SharedInt> OnSetDifficulty;

    /// <summary>
    /// Returns the current difficulty as a float; RequestDifficulty falls back to 0 when nobody
    /// answers.
    /// </summary>
    public static event GenericReturn<float> OnRequestDifficulty;

    public static event Event OnLoadNextMission;

    public static event Event OnRestartMission;

    public static event Event OnLoadMenu;

    public static event Event OnDifficultyCompleted;

    public static event Event OnShowWinScreen;

    public static event Event OnShowFailScreen;
    
    /// <summary>
    /// The int is passed on exactly as FactionChanged receives it.
    /// </summary>
    public static event GenericDelegate<int> OnFactionChanged;
    #endregion

    #endregion

               #region Menus

    /// <summary>
    /// Each control setting has a request event that passes a callback for reading the setting, and
    /// a Changed event that announces a new value.
    /// </summary>
    public static event GenericDelegate<Action<int>> OnRequestRotateControlSetup;
    public static event GenericDelegate<int> OnRotateControlSetupChanged;

    public static event GenericDelegate<Action<int>> OnMovementControlSetup;
    public static event GenericDelegate<int> OnMovementSetupChanged;

    #endregion

    #endregion

               #region Send Events

    public static void RegisterPlayer(UnityEngine.Transform tr)
    {
        if (OnRegisterPlayer != null)
            OnRegisterPlayer(tr);
    }

    /// <summary>
    /// Hands tr to the handler and returns whatever Transform it gives back, or null when no
    /// handler is registered.
    /// </summary>
    public static UnityEngine.Transform ReguestPlayer(UnityEngine.Transform tr)
    {
        if (OnRequestPlayer != null)
            return OnRequestPlayer(tr);

        return null;
    }

    public static void RegisterEnemy(UnityEngine.Transform tr)
    {
        if (OnRegisterEnemy != null)
            OnRegisterEnemy(tr);
    }

    public static void RegisterTargetEnemy(UnityEngine.Transform tr)
    {
        if (OnRegisterTargetEnemy != null)
            OnRegisterTargetEnemy(tr);
    }

    public static void RegisterAlly(UnityEngine.Transform tr)
    {
        if (OnRegisterAlly != null)
            OnRegisterAlly(tr);
    }

    public static void RegisterDestination(UnityEngine.Transform tr)
    {
        if (OnRegisterDestination != null)
            OnRegisterDestination(tr);
    }

    public static void UnregisterDestination(UnityEngine.Transform tr)
    {
        if (OnUnregisterDestination != null)
            OnUnregisterDestination(tr);
    }

    /// <summary>
    /// Passes both values on together, matching the two-argument delegate.
    /// </summary>
    public static void RegisterShipSize(UnityEngine.Transform tr, float size)
    {
        if (OnRegisterShipSize != null)
            OnRegisterShipSize(tr, size);
    }

    /// <summary>
    /// The callback only runs if some handler is subscribed and chooses to call it.
    /// </summary>
    public static void RequestTargettingPosition(Action<UnityEngine.Vector2> callback)
    {
        if (OnRequestTargettingLocation != null)
            OnRequestTargettingLocation(callback);
    }

    public static void TargetChanged(UnityEngine.Transform target)
    {
        if (OnTargetChanged != null)
            OnTargetChanged(target);
    }

    public static void AimPositionChanged(UnityEngine.Vector2 pos)
    {
        if (OnAimPositionChanged != null)
            OnAimPositionChanged(pos);
    }

    /// <summary>
    /// As with the targetting request, the result arrives through the callback rather than a return
    /// value.
    /// </summary>
    public static void RequestTarget(Action<UnityEngine.Transform> callback)
    {
        if (OnRequestTarget != null)
            OnRequestTarget(callback);
    }

    public static void GunsFired(float intensity)
    {
        if (OnGunsFired != null)
            OnGunsFired(intensity);
    }

    public static void CameraYawChanged(float yaw)
    {
        if (OnCameraYawChanged != null)
            OnCameraYawChanged(yaw);
    }

    public static void CameraPitchChanged(float pitch)
    {
        if (OnCameraPitchChanged != null)
            OnCameraPitchChanged(pitch);
    }

    /// <summary>
    /// Returns the handler's spawned object, or null with no subscriber; callers such as
    /// GameManager use the result directly.
    /// </summary>
    public static UnityEngine.GameObject RequestSpawnProjectile(UnityEngine.GameObject projectile)
    {
        if(OnRequestSpawnProjectile != null)
            return OnRequestSpawnProjectile(projectile);

        return null;
    }

    public static void DespawnProjectile(UnityEngine.GameObject projectile)
    {
        if (OnDespawnProjectile != null)
            OnDespawnProjectile(projectile);
    }

    public static void MissionComplete()
    {
        if (OnMissionComplete != null)
            OnMissionComplete();
    }

    public static void MissionFail()
    {
        if(OnMissionFail != null)
            OnMissionFail();
    }

    public static void SetCampain(int value)
    {
        if (OnSetCampaign != null)
            OnSetCampaign(value);
    }

    public static void SetMission(int value)
    {
        if (OnSetMission != null)
            OnSetMission(value);
    }

    /// <summary>
    /// The int is converted implicitly to the SharedInt that OnSetDifficulty expects.
    /// </summary>
    public static void SetDifficulty(int value)
    {
        if (OnSetDifficulty != null)
            OnSetDifficulty(value);
    }

    /// <summary>
    /// With no subscriber this returns 0f, so callers always receive a number.
    /// </summary>
    public static float RequestDifficulty()
    {
        if (OnRequestDifficulty != null)
            return OnRequestDifficulty();

        return 0f;
    }

    public static void LoadNextMission()
    {
        if (OnLoadNextMission != null)
            OnLoadNextMission();
    }

    public static void RestartMission()
    {
        if (OnRestartMission != null)
            OnRestartMission();
    }

    public static void LoadMenu()
    {
        if(OnLoadMenu != null)
            OnLoadMenu();
    }

    public static void DifficultyCompleted()
    {
        if (OnDifficultyCompleted != null)
            OnDifficultyCompleted();
    }

    public static void ShowWinScreen()
    {
        if (OnShowWinScreen != null)
            OnShowWinScreen();
    }

    public static void ShowFailScreen()
    {
        if (OnShowFailScreen != null)
            OnShowFailScreen();
    }

    public static void FactionChanged(int index)
    {
        if (OnFactionChanged != null)
            OnFactionChanged(index);
    }

    public static void PlayerHealthChanged(float amount)
    {
        if (OnPlayerHealthChanged != null)
            OnPlayerHealthChanged(amount);
    }

    public static void PlayerSpeedChanged(float amount)
    {
        if (OnPlayerSpeedChanged != null)
            OnPlayerSpeedChanged(amount);
    }

    public static void DropPickup(UnityEngine.Vector3 position)
    {
        if (OnDropPickup != null)
            OnDropPickup(position);
    }

    /// <summary>
    /// Forwards both the type and the value unchanged to every subscriber.
    /// </summary>
    public static void Pickup(PickupType type, float value)
    {
        if (OnPickup != null)
            OnPickup(type, value);
    }

    /// <summary>
    /// The action is passed to the handlers, which report amounts by calling it.
    /// </summary>
    public static void RequestSpecialAmount(Action<SpecialType, int> action)
    {
        if (OnRequestSpecialAmount != null)
            OnRequestSpecialAmount(action);
    }

    public static void SpecialClicked(SpecialType type, int amount)
    {
        if (OnSpecialClick != null)
            OnSpecialClick(type, amount);
    }

    /// <summary>
    /// Raised by SubmarineFire once its cooldown allows a torpedo or missile shot.
    /// </summary>
    public static void SpecialUsed(SpecialType type, int amount)
    {
        if (OnSpecialUsed != null)
            OnSpecialUsed(type, amount);
    }

    /// <summary>
    /// Returns 0f for any type when no damage handler is registered.
    /// </summary>
    public static float RequestSpecialDamage(SpecialType type)
    {
        if (OnRequestSpecialDamage != null)
            return OnRequestSpecialDamage(type);

        return 0f;
    }

    /// <summary>
    /// Gives back the handler's GameObject, or null when nobody listens.
    /// </summary>
    public static UnityEngine.GameObject RequestEnemy(UnityEngine.GameObject enemy)
    {
        if(OnRequestEnemy != null)
            return OnRequestEnemy(enemy);

        return null;
    }

    public static void ShipRecycle(UnityEngine.Transform ship)
    {
        if (OnShipRecycle != null)
            OnShipRecycle(ship);
    }

    public static void PlayerKilled()
    {
        if (OnPlayerKilled != null)
            OnPlayerKilled();
    }

    public static void EnemyKilled(UnityEngine.Transform tr)
    {
        if (OnEnemyKilled != null)
            OnEnemyKilled(tr);
    }

    public static void AllyKilled(UnityEngine.Transform tr)
    {
        if (OnAllyKilled != null)
            OnAllyKilled(tr);
    }

    /// <summary>
    /// The index passed here reaches every wave-start subscriber unchanged.
    /// </summary>
    public static void WaveStart(int index)
    {
        if (OnWaveStart != null)
            OnWaveStart(index);
    }

    public static void WaveClear(int index)
    {
        if (OnWaveClear != null)
            OnWaveClear(index);
    }

    public static void WaveFailed(int index)
    {
        if (OnWaveFailed != null)
            OnWaveFailed(index);
    }

    public static void WaveClearAnimationFinished()
    {
        if (OnWaveClearAnimationFinished != null)
            OnWaveClearAnimationFinished();
    }

    public static void WaveFailAnimationFinished()
    {
        if (OnWaveFailAnimationFinished != null)
            OnWaveFailAnimationFinished();
    }

    public static void EmergencyRepairShip()
    {
        if (OnEmergencyRepairShip != null)
            OnEmergencyRepairShip();
    }

    public static void RestartEndless()
    {
        if (OnRestartEndless != null)
            OnRestartEndless();
    }

    /// <summary>
    /// Unlike GetMovementControl, this has no default, so with no subscriber the callback is never
    /// called.
    /// </summary>
    public static void GetCameraControl(Action<int> callback)
    {
        if (OnRequestRotateControlSetup != null)
            OnRequestRotateControlSetup(callback);
    }

    public static void SetCameraControl(int controls)
    {
        if(OnRotateControlSetupChanged != null)
            OnRotateControlSetupChanged(controls);
    }

    /// <summary>
    /// This is the only request with a fallback: when no handler listens, the callback is still
    /// called, with 1.
    /// </summary>
    public static void GetMovementControl(Action<int> callback)
    {
        if (OnMovementControlSetup != null)
            OnMovementControlSetup(callback);
        else
            callback(1);
    }

    public static void SetMovementControl(int controls)
    {
        if (OnMovementSetupChanged != null)
            OnMovementSetupChanged(controls);
    }

               #endregion
}
