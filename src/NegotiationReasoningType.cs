/// <summary>
/// Grades a negotiation answer; NOTANSWERED is first, so it is the default.
/// </summary>
public enum NegotiationReasoningType {
	NOTANSWERED,
	GOOD,
	BAD,
	OK
}
