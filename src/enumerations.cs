/*
 * Enumerations shared by the game. eViking values start with a two-digit index and an underscore,
 * which Quete strips by skipping three characters; Joueur checks _10Geir by value. Followers take
 * the leader's eCamp value, and those who leave become neutre.
 */
using UnityEngine;

public enum eDirection
{
    bas, haut, gauche, droite
}

public enum eRessource
{
    sante, bois, viande, argent, arme
}

public enum eState
{
    idle, suit, attaque, fuit, patrouille
}

public enum eViking
{
    _00Harald,
    _01Eirik,
    _02Herleif,
    _03Vunthar,
    _04Haldor,
    _05Einar,
    _06Erling,
    _07Gunthar,
    _08Hjalmar,
    _09Fritjof,
    _10Geir,
    _11Inghard,
    _12Barthar,
    _13Balder,
    _14Ponthar,
    _15Asmund,
    _16Garth,
    _17Havardr,
    _18Funthar,
    _19Gunnar,
    _20Bjarke,
    _21Bard,
    _22Dagfinn,
    _23Brynjar,
    _24Bjorn,
    _25Ingolf
}

public enum eCamp
{
    nature, proie, predateur, big, joueur, neutre, hostile
}
