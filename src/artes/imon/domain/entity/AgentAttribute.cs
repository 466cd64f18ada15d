namespace com.daltenor.artes.imon.domain.entity;

/// <summary>
/// Declared for MonitorService's signatures.
/// </summary>
internal class AgentAttribute {
}
