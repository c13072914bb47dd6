namespace Evvovik.Acquisition.Common.Defines.Media
{
    /// <summary>
    /// Members are numbered implicitly from Tooth11 = 0. The tooth digits in a name are not its
    /// value; Tooth21, for example, is 8.
    /// </summary>
    public enum AnatomicRegionName
    {
        Tooth11,	// Tooth anteroposterior postion 1 quadrant 1, from midline (surinam)
        Tooth12,
        Tooth13,
        Tooth14,
        Tooth15,
        Tooth16,
        Tooth17,
        Tooth18,	// Tooth anteroposterior postion 8 quadrant 1, from midline (surinam)

        Tooth21,	// Tooth anteroposterior postion 1 quadrant 2, from midline (surinam)
        Tooth22,	
        Tooth23,	
        Tooth24,	
        Tooth25,	
        Tooth26,	
        Tooth27,	
        Tooth28,	// Tooth anteroposterior postion 8 quadrant 2, from midline (surinam)

        Tooth31,	// Tooth anteroposterior postion 1 quadrant 3, from midline (surinam)
        Tooth32,	
        Tooth33,	
        Tooth34,	
        Tooth35,	
        Tooth36,	
        Tooth37,	
        Tooth38,	// Tooth anteroposterior postion 8 quadrant 3, from midline (surinam)

        Tooth41,	// Tooth anteroposterior postion 1 quadrant 4, from midline (surinam)
        Tooth42,	
        Tooth43,	
        Tooth44,	
        Tooth45,	
        Tooth46,	
        Tooth47,
        Tooth48,	// Tooth anteroposterior postion 8 quadrant 4, from midline (surinam)

        /// <summary>
        /// Quadrants 5 to 8 have only five teeth each, so Tooth51 is 32 and Tooth85 is 51.
        /// </summary>
        Tooth51,	// Tooth anteroposterior postion 1 quadrant 5, from midline (surinam)
        Tooth52,	
        Tooth53,	
        Tooth54,	
        Tooth55,	// Tooth anteroposterior postion 5 quadrant 5, from midline (surinam)
        Tooth61,	// Tooth anteroposterior postion 1 quadrant 6, from midline (surinam)
        Tooth62,	// Tooth anteroposterior postion 2 quadrant 6, from midline (surinam)
        Tooth63,	// Tooth anteroposterior postion 3 quadrant 6, from midline (surinam)
        Tooth64,	// Tooth anteroposterior postion 4 quadrant 6, from midline (surinam)
        Tooth65,	// Tooth anteroposterior postion 5 quadrant 6, from midline (surinam)
        Tooth71,	// Tooth anteroposterior postion 1 quadrant 7, from midline (surinam)
        Tooth72,	// Tooth anteroposterior postion 2 quadrant 7, from midline (surinam)
        Tooth73,	// Tooth anteroposterior postion 3 quadrant 7, from midline (surinam)
        Tooth74,	// Tooth anteroposterior postion 4 quadrant 7, from midline (surinam)
        Tooth75,	// Tooth anteroposterior postion 5 quadrant 7, from midline (surinam)
        Tooth81,	// Tooth anteroposterior postion 1 quadrant 8, from midline (surinam)
        Tooth82,	// Tooth anteroposterior postion 2 quadrant 8, from midline (surinam)
        Tooth83,	// Tooth anteroposterior postion 3 quadrant 8, from midline (surinam)
        Tooth84,	// Tooth anteroposterior postion 4 quadrant 8, from midline (surinam)
        Tooth85,	// Tooth anteroposterior postion 5 quadrant 8, from midline (surinam)
        /// <summary>
        /// Members from here on are named regions, not single teeth. Inserting one renumbers every
        /// member after it.
        /// </summary>
        Mandible,   // Mandibel (surinam)
        Maxilla,    // Maxilla (surinam)
        Head,       // HEAD (xml)
        UpperMolar, // molar (upper) (xml)
        LowerMolar, // molar (Lower) (xml)
        Molar,      // molar ()) (xml)
        LeftMolar,  // molar (left) (xml)
        RightMolar, // molar (right) (xml)
        UpperPremolar, // premolar (upper) (xml)
        LowerPremolar, // premolar (lower) (xml)
        Premolar,   // premolar () (xml)
        LeftPremolar, // premolar (left) (xml)
        RightPremolar, // premolar (right) (xml)
        UpperCanine,   // canine (upper) (xml)
        LowerCanine,   // canine (lower) (xml)
        Canine,        // canine () (xml)
        LeftCanine,    // canine (left) (xml)
        RightCanine,   // canine (right) (xml)
        UpperIncisor,  // incisor (upper) (xml)
        LowerIncisor,  // incisor (downer) (xml)
        Incisor,       // incisor (xml)
        LeftIncisor,   // incisor (left) (xml)
        RightIncisor,  // incisor (right) (xml)
        Hand,          //hand (xml)
        ParanasalSinuses, // paranasal sinus (xml)
        Deciduous,  // deciduous (xml)
        MandibularJoints,   // joint temporomandibulare entire (xml)
        RightMandibularJoint, // joint temporomandibulare right (xml)
        LeftMandibularJoint// joint temporomandibulare left (xml)        
    }
}
