namespace com.daltenor.artes.imon.domain;

/// <summary>
/// Declared for MonitorService's signatures.
/// </summary>
internal class SendDeltaResult {
}
