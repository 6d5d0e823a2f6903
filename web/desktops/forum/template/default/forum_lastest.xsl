<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="no" omit-xml-declaration="yes"/>
  <xsl:template match="/forum_show">
    <table class="topics lastest">
      <tr><th>Topic</th><th>Replies</th><th>Views</th><th>By</th><th>Last post</th></tr>
      <xsl:for-each select="Topic">
        <tr>
          <xsl:if test="odd"><xsl:attribute name="class">odd</xsl:attribute></xsl:if>
          <td><xsl:if test="AlwayTop">[Pinned] </xsl:if><a href="{link}"><xsl:value-of select="TopicName" disable-output-escaping="yes"/></a>
            <xsl:if test="ListPage"> <span class="pages"><xsl:value-of select="ListPage" disable-output-escaping="yes"/></span></xsl:if>
            <xsl:if test="url_admin"> <a href="{url_admin}">[edit]</a></xsl:if></td>
          <td><xsl:value-of select="TotalReply"/></td>
          <td><xsl:value-of select="TotalView"/></td>
          <td><xsl:value-of select="Creator"/>, <xsl:value-of select="PostedDate"/></td>
          <td><xsl:value-of select="ModifyUser"/>, <xsl:value-of select="ModifyDate"/></td>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
