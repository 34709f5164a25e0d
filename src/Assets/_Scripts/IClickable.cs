/// <summary>
/// Lets an object react when a click on it starts and ends.
/// </summary>
public interface IClickable
{
    void Clicked();
    void UnClicked();
}
