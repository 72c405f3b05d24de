/// <summary>
/// Names the two minable resources: Scrap and Crystaline.
/// </summary>
public enum Mineral { Scrap, Crystaline }
