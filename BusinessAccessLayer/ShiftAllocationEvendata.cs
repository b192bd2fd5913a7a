namespace BusinessAccessLayer
{
    // The page creates one and calls none of its members.
    public class ShiftAllocationEvendata
    {
    }
}
