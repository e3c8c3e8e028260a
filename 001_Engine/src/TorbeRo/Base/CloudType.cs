namespace TorbeRo.Base
{
    /// <summary>
    /// Kind of storage account. Each settings class reports its own value; the names are used as
    /// image keys. Amazon and Google are other names of AmazonS3 and GoogleStorage.
    /// </summary>
    public enum CloudType
    {
        Base = 0,
        Unknown,
        AmazonS3,
        AmazonS3China,
        MicrosoftAzure,
        GoogleStorage,
        GoogleDocs,
        FileSystem,
        AmazonGlacier,
        Aruba,
        Clodo,
        Cloudian,
        CloudWatt,
        Connectria,
        Constant,
        Container,
        DreamObjects,
        Dunkel,
        EasyStorage,
        GreenQloud,
        HavenCo,
        Haylix,
        Hitachi,
        HostEurope,
        HPCloud,
        HPHelion,
        IDCFrontier,
        LeoNovus,
        Mezeo,
        Mandic,
        Nirvanix,
        OpenStack,
        RackSpace,
        S3Compatible,
        S3Container,
        Scality,
        Seeweb,
        SoftLayer,
        Sun,
        ThinkOn,
        Tiscali,
        Walrus,
        Amazon = AmazonS3,
        Google = GoogleStorage
    }
}
