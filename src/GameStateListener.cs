/// <summary>
/// Hooks for entering and leaving the command and rotation states, and for evaluating building and
/// enemy actions.
/// </summary>
public interface GameStateListener
{
    void OnEnterCommandState();
    void OnExitCommandState();
    void OnEvaluateBuildingAction();
    void OnEvaluateEnemyAction();
    void OnEnterRotationState();
    void OnExitRotationState();
}
