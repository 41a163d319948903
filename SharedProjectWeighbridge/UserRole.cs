namespace SharedProjectWeighbridge;

/// <summary>
/// نقش کاربر؛ ترجمه هر نقش در StaticHellper.TranslateUserType است
/// </summary>
public enum UserRole
{
    Admin,
    Deputy,
    Submit,
    Expert,
    Report,
}

/// <summary>
/// نوع سند باسکول
/// </summary>
public enum WeighType : byte
{
    Loading = 0,
    UnLoading = 1,
    TowWay = 2,
    All = 254,
}
