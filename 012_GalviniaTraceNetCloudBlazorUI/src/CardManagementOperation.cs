/// <summary>
/// Card operations a request can name; None is value 0, so an unset field reads as None.
/// </summary>
public enum CardManagementOperation
{
    None,
    Replace,
    Remove,
    Add
}
