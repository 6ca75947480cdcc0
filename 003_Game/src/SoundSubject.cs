/// <summary>
/// Sound subjects: ten surface or material kinds and one UI button.
/// </summary>
public enum SoundSubject
{
        Dirt, 
        Sand,
        Water, 
        Rock, 
        Tree,
        Wood, 
        Animal, 
        Structure, 
        Ice,
        Snow, 
        
        UIButton
}
