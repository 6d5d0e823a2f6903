<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="no" omit-xml-declaration="yes"/>
  <xsl:template match="/topic_show">
    <table class="posts">
      <xsl:for-each select="Reply">
        <tr>
          <xsl:if test="odd"><xsl:attribute name="class">odd</xsl:attribute></xsl:if>
          <td class="author"><a href="{url_profile}"><xsl:value-of select="UserName"/></a><br/>
            <img src="{ImageUrl}" alt=""/><br/><xsl:value-of select="Slogan"/><br/>Posts: <xsl:value-of select="Posts"/>
            <xsl:if test="Url != ''"><br/><a href="{Url}"><xsl:value-of select="Url"/></a></xsl:if></td>
          <td class="post"><small><xsl:value-of select="PostedDate"/></small>
            <xsl:if test="url_quote"> <a href="{url_quote}">[quote]</a></xsl:if>
            <xsl:if test="url_edit"> <a href="{url_edit}">[edit]</a></xsl:if>
            <div class="content"><xsl:value-of select="Content" disable-output-escaping="yes"/></div></td>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
