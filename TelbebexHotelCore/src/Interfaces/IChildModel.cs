namespace Telbebex.Hotel.Core.Interfaces
{
    /// <summary>
    /// A child guest of a reservation made from outside (the mobile app, a channel manager).
    /// </summary>
    public interface IChildModel
    {
        int Id { get; set; }

        string Name { get; set; }

        int Age { get; set; }
    }
}
