/*
 * Job categories; None is 7, not 0, so a default-initialised JobType is Any.
 */
namespace Types
{
    public enum JobType
    {
        Any,
        Academic,
        Business,
        Clerk,
        Food,
        Office,
        Management,
        None,
        Tech,
        Service,
        Custodian,

        NONE = None,
        Jobless = None
    }
}
