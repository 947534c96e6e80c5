-- Credentials for the network shares of the image and data folders.
CREATE TABLE UNCLogin(
    UNCUserNameData NVARCHAR(100),
    UNCPasswordData NVARCHAR(100),
    UNCUserNameImage NVARCHAR(100),
    UNCPasswordImage NVARCHAR(100));
