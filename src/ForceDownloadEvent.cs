/// <summary>
/// Declares an empty event class with no fields or members.
/// </summary>
public class ForceDownloadEvent {}
