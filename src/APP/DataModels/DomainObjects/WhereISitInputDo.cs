/*
 * Carries an optional date range; either bound may be left null.
 */
namespace GarreRex.APP.DataModels.DomainObjects;

public class WhereISitInputDo
{
    public DateTime? From { get; set; }

    public DateTime? To { get; set; }
}
