/*
 * Keys for the three dynamic pages; CheckServerDataStatus takes one of them.
 */
namespace JaltaDor.Models
{
    public enum DynamicServerPageKeysEnum
    {
        LevelUpPage, 
        ResourcesPage,
        MoreFreeToolsPage
    }
}
