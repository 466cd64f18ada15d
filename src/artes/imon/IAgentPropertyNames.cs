/*
 * Holds three compile-time string constants, dotted property names for agent drives, service and
 * sample rate; the class has no other members.
 */
using System;

namespace com.daltenor.artes.imon {
  /// <summary> Describes the reserved property names
  /// 
  /// </summary>
  internal class IAgentPropertyNames {
    public const System.String PROP_AGENT_DRIVES = "daltenor.agent.drives";
    public const System.String PROP_AGENT_SERVICE = "daltenor.agent.service";
    public const System.String PROP_AGENT_SAMPLERATE = "daltenor.agent.samplerate";

  }
}
