/// <summary>
/// An empty subclass of AbstractScriptableObjectDatabase, used by the filters to list
/// RunSpecialization objects.
/// </summary>
public class RunSpecializationList : AbstractScriptableObjectDatabase {}
