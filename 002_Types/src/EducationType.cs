/*
 * Degrees and courses a player can hold, each given an explicit value from 0 to 21.
 */
namespace Types
{
    public enum EducationType
    {
        /// <summary>
        /// Values are written out, so reordering lines leaves them unchanged; VocationalSchool is
        /// 21 though listed last, and the next unused number is 22.
        /// </summary>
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
        Publishing = 10,
        CommerceMediocre = 11,
        CommerceProper = 12,
        HobbyCards = 13,
        HobbyJogging = 14,
        HealthBooks = 15,
        HealthScripts = 16,
        AppetiteBakery = 17,
        AppetiteCafe = 18,
        BeautyHair = 19,
        BeautyNails = 20,
        VocationalSchool = 21,

        Basic = None // the education every player starts with
    }
}
