namespace Types
{
    public enum EducationType
    {
        None = 0,
        JuniorCollege = 1,
        GradSchool = 2,
        EngineeringBachelor = 3,
        EngineeringMaster = 4,
        BusinessBachelor = 5,
        BusinessMaster = 6,
        Phd = 7,
        PostDoctoral = 8,
        Research = 9,
        Publishing = 10
    }
}
