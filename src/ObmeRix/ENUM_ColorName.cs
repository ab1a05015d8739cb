namespace ObmeRix
{
    public enum ColorNames
    {
        None = 0, // no effect

        // # RENDERER
        RendererPlayerDamage,   // Flash (player hurt)
        RendererDamage,         // Flash (hurt)
        RendererDie,            // Flash (die)
        RendererPanusDash,      // Flash (PanusDash)
        RendererUnDying,        // Flash (Attacked as a dying character)
        RendererElectricShock,  // Shake and electrify effect
        RendererBurn,           // Burn and outline effect
        RendererMonsterPoison,  // Monster Poisoning and Poison Effects
        RendererPlayerPoison,   // Player Poison and Poison Effects
        RendererChill,          // Chill and Outline Effect
        RendererFrozen,         // frozen effect
        RendererFlash,          // flash
        RendererUndyingRage,    // flash(undying and rage)

        // # BLEND
        BlendSpawn,             // spawn (become monster)
        BlendAirJump,           // air jump
        BlendDash,              // dash
        BlendChangedAttack,     // attack (Combo Switch)
        BlendPowerAttack,       // attack (Strong attack)
        BlendCharge,            // Charge
        BlendCharged,           // Charged
        BlendChargeAttack,      // attack (Charge complete)
        BlendSkillAttack,       // attack (skill)
        BlendReceive,           // Receive body (DashAttack, Skill Scroll, Skill Grab)
        BlendSubWeapon,         // SubWeapon
        BlendDiveAttack,        // Dive
        BlendParrying,          // Parrying
        BlendDamage,            // hurt
        BlendAttackReady,       // Monster attack ready
        BlendSuicideTimer,      // Imminent death (Bomb NinJa suicide)
        BlendElectricShock,     // Electric shock effect(body blend)
        BlendBurn,              // Burn effect(outline only)
        BlendChill,             // Chill effect(Outline only)
        BlendFrozen,            // frozen effect
        BlendFrozenToPlayer,    // Frozen (Attacked as a monster despite being a player)
        BlendRapidSlash,        // Rapid Slash, Lotsa Slashes
        BlendHydra,             // Hydra
        

        // # EMISSION
        EmissionClear,          // no emission (The color hasn't been changed yet. It's volume)
        /// <summary>
        /// Weapon emissions follow the order Chainsaw, Axe, Gun, Blade, Katana, ChainSickle at 38
        /// to 43. The Text weapon entries repeat that order at 49 to 54, so each text value is its
        /// emission value plus 11.
        /// </summary>
        EmissionChainsaw,       // emission Weapon Chainsaw
        EmissionAxe,            // emission Weapon Axe
        EmissionGun,            // emission Weapon Gun
        EmissionBlade,          // emission Weapon Blade
        EmissionKatana,         // emission Weapon Katana
        EmissionChainSickle,    // emission Weapon ChainSickle
        EmissionElectric,       // emission electric
        EmissionIgnition,       // emission Ignition
        EmissionFrozen,         // emission Frozen
        EmissionCorrosion,      // emission Corrosion
        EmissionAddiction,      // emission Addiction

        // # TEXT
        TextChainsaw,          // chainsaw (for rich text)
        TextAxe,               // axe (for rich text)
        TextGun,               // gun (for rich text)
        TextBlade,             // blade (for rich text)
        TextKatana,            // katana (for rich text)
        TextChainSickle,       // Chain Sickle (for rich text)
        /// <summary>
        /// These follow the CharacterTraitTypes order Attack, Defense, Tech, Assist, at 55 to 58
        /// here and 1 to 4 there, a difference of 54.
        /// </summary>
        TextPassiveTypeAttack,      // attack (for rich text)
        TextPassiveTypeDefense,     // deffence (for rich text)
        TextPassiveTypeTech,        // tech (for rich text)
        TextPassiveTypeAssist,      // assist (for rich text)
        TextRage,               // rage (for rich text)
        TextConcentrate,        // concentrate (for rich text)

        /// <summary>
        /// Rarity entries run from 61 (Normal) to 65 (Hero).
        /// </summary>
        TextNormal,              // normal (for rich text)
        TextRare,                // rare (for rich text)
        TextEpic,                // epic (for rich text)
        TextLegendary,           // legendary (for rich text)
        TextHero,                // hero (for rich text)

        TextRisk,                // risk (for rich text)

        TextActive,             // Active

        /// <summary>
        /// The element order differs from the emission entries. Text has Corrosion (70) before
        /// Frozen (71), while emission has Frozen (46) before Corrosion (47), so no single offset
        /// maps one to the other.
        /// </summary>
        TextElectric,           // electric
        TextIgnition,           // ignition
        TextCorrosion,          // corrosion
        TextFrozen,             // frozen
        TextWind,               // wind

        // # PORTRAIT
        PortraitKill,           // portraite Kill
        /// <summary>
        /// The player portraits Kill, Darcy, Jenny and Zett are 73 to 76, which is their
        /// CharacterNames value (1001 to 1004) minus 928.
        /// </summary>
        PortraitDarcy,          // portraite Darcy
        PortraitJenny,          // portraite Jenny
        PortraitZett,           // portraite Zett
        PortraitDrone,          // portraite Drone
        PortraitArmstrong,          // portraite Armstrong
        PortraitDoctor,         // portraite Doctor
        PortraitHank,          // portraite Hank
        PortraitHaley,          // portraite Haley
        PortraitHonk,           // portraite Honk
        PortraitSophia,         // portraite Sophia
        PortraitJack,          // portraite Jack
        PortraitRio,          // portraite Rio
        PortraitAngela,          // portraite Angela
        PortraitDjango,          // portraite Django
        PortraitEO,             // EOWEN{E.O., 오윈/엘리사, 부하800}
        PortraitUncleMax,          // UncleMax
    }
}
