// The kind of condition an ObjectiveConditionData builds (MissionObjective.Begin).
public enum ConditionType
{
    DestroyTargets,
    ReachDestination,
    ProtectTargets,
    TimeLimit,
    EnableGameObjects,
    SubscribeToGlobal
}
